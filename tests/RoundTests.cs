using Soomla.Store.Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1, 6, 7 and 8: starting a round, dying, the base falling and the retry; and the start
/// program's answer to a command it can't run.
/// </summary>
public class RoundTests : Play
{
    /// <summary>
    /// Lets twenty enemies fall onto the base at once.
    /// </summary>
    static void BreakTheBase()
    {
        for (int i = 0; i < 20; i++) Spawn(EnemyType.TRIANGLE, -475 + i * 50, -790);
        Host.Run(3.5f);
    }

    [Fact]
    public void StartButtonSpendsATokenAndStartsTheRound()
    {
        string line = Do("tap StartButton");

        Assert.Equal(4, SocialGlobalVar.tokens);
        Assert.Contains("music", line);
        Assert.Contains("ship appearing", line);
        Assert.False(Host.Find("Logo").activeSelf);
        Assert.False(Host.Find("StartButton").activeSelf);
        Do("wait 5");
        Assert.NotEmpty(Game.enemyList);
    }

    [Fact]
    public void TokenCheckRefusesAtZeroAndLetsTheUnlockPlayFree()
    {
        GameStore.Instance.GiveToken(-SocialGlobalVar.tokens);
        Do("tap StartButton");
        Assert.False(Game.gamePlaying);
        Assert.True(Host.Find("StartButton").activeSelf);
        Assert.Equal(0, SocialGlobalVar.tokens);
        Assert.Contains(SocialGlobalVar.noTokenDesc, log.ToString());

        PurchaseService.answerPaid = true;
        Do("tap StoreButton");
        Do("tap UnlimitedButton");
        Do("wait 1.5");
        Do("tap CloseStoreButton");
        Do("tap StartButton");
        Assert.True(Game.gamePlaying);
        Assert.Equal(0, SocialGlobalVar.tokens);
    }

    [Fact]
    public void TouchingAReadyEnemyKillsTheShipWhichRespawnsAndBlinks()
    {
        StartPlaying();
        Spawn(EnemyType.TRIANGLE, 0, -400);
        Assert.Contains("ship dead", Do("wait 1.5"));
        Assert.Contains("ship dead", Do("wait 2"));

        Assert.Contains("ship appearing", Do("wait 1"));
        Assert.False(Ship.ready);
        // No sequence started while the ship was dead or appearing.
        Assert.Equal(0, Game.getTrueWaveNumber());
        Do("wait 2");
        Assert.True(Ship.ready);
    }

    [Fact]
    public void NeitherAnAppearingShipNorAnAppearingEnemyDies()
    {
        Do("tap StartButton");
        Spawn(EnemyType.TRIANGLE, 0, -400);
        Host.Run(1.5f);
        Assert.False(Ship.dead);

        Host.Run(1);
        Spawn(EnemyType.TRIANGLE, Ship.transform.position.x, Ship.transform.position.y);
        Host.Run(0.2f);
        Assert.True(Ship.ready);
        Assert.False(Ship.dead);
    }

    [Fact]
    public void EnemiesAtTheBottomBreakTheBaseAndEndTheGame()
    {
        StartPlaying();
        Spawn(EnemyType.TRIANGLE, 300, -790);
        Host.Run(1);
        Assert.Equal("95%", Text("BaseLabel"));
        // The base flashes red.
        Assert.Equal(0f, Find<tk2dSprite>("Base").color.g);
        Assert.True(Find<tk2dSprite>("Base").color.a > 0);

        BreakTheBase();
        Assert.Equal("0%", Text("BaseLabel"));
        Assert.False(Game.gamePlaying);
        Assert.False(Ship.gameObject.activeSelf);
        Assert.Equal(-1, Get<Score>(Game, "score").score);
        Assert.Contains("Final score: " + SocialGlobalVar.currScore, log.ToString());
        Assert.True(SocialGlobalVar.currScore > 0);
        Assert.Contains("GameOver", Do("wait 1"));
    }

    [Fact]
    public void GameEndsOnceAndTheShipDoesNotRespawnAfterIt()
    {
        StartPlaying();
        Spawn(EnemyType.TRIANGLE, 0, -400);
        Host.Run(1.5f);
        Assert.True(Ship.dead);
        BreakTheBase();
        BreakTheBase();
        Do("wait 5");

        Assert.Equal(2, log.ToString().Split("Final score").Length);
        Assert.False(Ship.gameObject.activeSelf);
        Assert.Equal("0%", Text("BaseLabel"));
    }

    [Fact]
    public void TheBaseFallingWhileTheShipDiesStopsItsDeath()
    {
        StartPlaying();
        for (int i = 0; i < 19; i++) Game.OnBaseHit();
        bool died = false;
        Ship.onDie += p => died = true;
        Spawn(EnemyType.TRIANGLE, 0, -400);
        for (int i = 0; i < 300 && !Ship.dead; i++) Host.Step();
        Assert.True(Ship.dead);
        Game.OnBaseHit();
        Host.Run(0.5f);

        Assert.False(died);
        Assert.True(Ship.gameObject.activeSelf);
    }

    [Fact]
    public void RetryStartsANewRoundThroughTheTokenCheck()
    {
        StartPlaying();
        BreakTheBase();
        Do("wait 1");

        string line = Do("tap RetryButton");
        Assert.True(Game.gamePlaying);
        Assert.Equal(3, SocialGlobalVar.tokens);
        Assert.Contains("ship appearing", line);
        Assert.Contains("score 0 | base 100%", Do("wait 1"));
    }

    [Fact]
    public void ACommandWithMissingOrWrongNumbersAnswersTheUsageAndPlayGoesOn()
    {
        Assert.StartsWith("commands:", Do("hold 1 2"));
        Assert.StartsWith("commands:", Do("wait x"));
        Assert.StartsWith("tokens", Do("wait 1"));
    }
}
