using System;
using System.IO;
using System.Threading;
using Parse;
using Soomla.Store.Example;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 9 to 13: the token refill, the store, the ad buttons and the player's profile.
/// </summary>
public class TokenTests : Play
{
    static void LastRefilled(double secondsAgo)
    {
        PlayerPrefs.SetString("LastRefillTime", DateTime.Now.AddSeconds(-secondsAgo).ToString());
    }

    [Fact]
    public void TokensRefillForTheTimeElapsedAndAreKept()
    {
        GameStore.Instance.GiveToken(-3);
        LastRefilled(2000);
        string line = Do("wait 1.1");

        // Two whole periods of 900 s; the 200 s left over count toward the next token.
        Assert.Contains("tokens 004 | refill 12minutes", line);
        Assert.Equal(4, PlayerPrefs.GetInt("Tokens", 0));
        Assert.InRange((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("LastRefillTime", ""))).TotalSeconds, 199, 202);
    }

    [Fact]
    public void RefillStopsAtTheMaximumAndBlanksTheTime()
    {
        GameStore.Instance.GiveToken(-3);
        LastRefilled(100000);
        Assert.Contains("tokens 005", Do("wait 1.1"));
        Assert.Contains("tokens 005 | refill  |", Do("wait 1"));
        LastRefilled(5000);
        Assert.Contains("tokens 005 | refill  |", Do("wait 1"));
    }

    [Fact]
    public void StoreOpensBuysUnpaidAndCloses()
    {
        Do("tap StoreButton");
        Assert.True(Host.Find("StoreScreen").activeSelf);
        Do("tap Tokens10Button");
        Assert.True(GameStore.Instance.IsProcessingBuy());
        Do("wait 1.5");
        Do("tap RestoreButton");
        Do("tap CloseStoreButton");

        Assert.False(Host.Find("StoreScreen").activeSelf);
        Assert.Equal(5, SocialGlobalVar.tokens);
        Assert.False(SocialGlobalVar.boughtUnlock);
        Assert.Contains("TOKENS10 not paid", log.ToString());
        Assert.Contains("Buy Complete!", log.ToString());
    }

    [Fact]
    public void PaidPurchasesGiveTokensOneAtATimeAndTheUnlockBlocksMore()
    {
        PurchaseService.answerPaid = true;
        Do("tap StoreButton");
        Do("tap Tokens50Button");
        // The second tap of a double tap buys nothing; the first still completes.
        Do("tap Tokens10Button");
        Do("wait 1.5");
        Assert.Equal(55, SocialGlobalVar.tokens);
        Assert.Contains("Buy Complete!", log.ToString());

        // After the answer a later tap starts a new purchase; once unlimited is owned, none does.
        Do("tap UnlimitedButton");
        Do("wait 1.5");
        Assert.True(SocialGlobalVar.boughtUnlock);
        Do("tap Tokens10Button");
        Assert.False(GameStore.Instance.IsProcessingBuy());
        Assert.Equal(55, SocialGlobalVar.tokens);
    }

    [Fact]
    public void RestoreGivesBackTheUnlockThatWasPaidFor()
    {
        PurchaseService.answerPaid = true;
        GameStore.Instance.StartBuy(StoreItem.TOKENUNLIMITED);
        Host.Run(1.5f);
        Assert.True(SocialGlobalVar.boughtUnlock);
        Assert.Equal(1, PlayerPrefs.GetInt("BoughtUnlock", 0));

        SocialGlobalVar.boughtUnlock = false;
        Do("tap StoreButton");
        Do("tap RestoreButton");
        Assert.True(SocialGlobalVar.boughtUnlock);
    }

    [Fact]
    public void FreeGameButtonAsksForTheMoreGamesPage()
    {
        Do("tap FreeGameButton");
        Assert.Contains("more games page shown", log.ToString());
    }

    [Fact]
    public void AdTestButtonShowsAVideoAd()
    {
        Do("gui PRESS ME");
        Assert.Contains("video ad shown", log.ToString());
    }

    [Fact]
    public void FirstRunRegistersCountsGamesAndSubmitsAName()
    {
        SocialPlayerDetails details = SocialPlayerDetails.Instance;
        Assert.True(details.isRegistered());
        Assert.Matches("^[A-Z]{32}$", details.GetUsername());
        Assert.Matches("^[A-Z]{32}$", details.GetPassword());
        Assert.True(SocialGlobalVar.isLoggedIn);

        Do("tap StartButton");
        Assert.Equal(1, details.GetGamesPlayed());
        details.submittedName = false;
        Do("name Ace");
        for (int i = 0; i < 100 && !details.submittedName; i++) Thread.Sleep(10);
        Assert.True(details.submittedName);
        Assert.Equal("Ace", ParseUser.CurrentUser["Name"]);
    }

    [Fact]
    public void LaterRunsLogInWithTheStoredCredentialsAndAWrongPasswordIsRefused()
    {
        string username = SocialPlayerDetails.Instance.GetUsername();
        Do("name Bob");
        Scene.Build(2);
        Host.Step();

        Assert.Equal(username, ParseUser.CurrentUser.Username);
        Assert.Equal("Bob", ParseUser.CurrentUser["Name"]);
        Assert.True(SocialGlobalVar.isLoggedIn);
        // Kept beside the program, where the next run reads it.
        Assert.Contains(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ParseUsers.txt")),
            line => line.StartsWith(username + "\t") && line.EndsWith("\tName\tBob"));

        PlayerPrefs.SetString("Password", "WRONG");
        Scene.Build(3);
        Host.Step();
        Assert.False(SocialGlobalVar.isLoggedIn);
        Assert.Contains("Log in failed", log.ToString());
    }
}
