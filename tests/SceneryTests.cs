using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 14 to 16: the level bar, the scenery and buttons, and the sound.
/// </summary>
public class SceneryTests : Play
{
    [Fact]
    public void CollectedOrbsFillTheLevelBarAndLevelUp()
    {
        Do("tap StartButton");
        Host.Run(0.3f);
        for (int i = 0; i < 11; i++) Pooling.Instance.CreateOrb(Ship.transform.position).Initialise();
        string line = Do("wait 0.4");

        Assert.Contains("banner Power Up!", line);
        Assert.Equal(1, Find<LevelBar>("LevelBar").level);
        Do("wait 1");
        Assert.True(Host.Find("LevelMarker0").activeSelf);
        Assert.False(Host.Find("LevelMarker1").activeSelf);
        Assert.True(Find<tk2dSprite>("LevelFill").scale.y > 0);
    }

    [Fact]
    public void TheWaveBannerIsNotReplacedByAPowerUp()
    {
        Do("tap StartButton");
        Do("wait 1.5");
        Find<LevelBar>("LevelBar").AddExperience(11);

        Assert.Contains("banner Wave 1", Do("wait 0.5"));
    }

    [Fact]
    public void LeftoverExperienceCarriesAndLevellingStopsAtTheLastEntry()
    {
        LevelBar bar = Find<LevelBar>("LevelBar");
        bar.AddExperience(15);
        Assert.Equal(1, bar.level);
        Assert.Equal(5, Get<int>(bar, "experience"));

        bar.AddExperience(100);
        bar.AddExperience(100);
        bar.AddExperience(100);
        Host.Run(1);
        Assert.Equal(2, bar.level);
        Assert.Equal(30, Get<int>(bar, "experience"));
        Assert.True(Host.Find("LevelMarker1").activeSelf);
        Assert.False(Host.Find("LevelMarker2").activeSelf);

        Do("tap StartButton");
        Assert.Equal(0, bar.level);
        Assert.False(Host.Find("LevelMarker0").activeSelf);
    }

    [Fact]
    public void SceneryScrollsFollowsShakesAndButtonsLightUp()
    {
        Transform tile = Host.Find("GridTile0").transform;
        Camera camera = Camera.main;
        Color background = camera.backgroundColor;
        tk2dSprite start = Find<tk2dSprite>("StartButton");
        Host.Press(camera.WorldToScreenPoint(start.transform.position));
        Host.Step();
        Assert.Equal(Color.white, start.color);
        Host.Release();
        Host.Step();
        Assert.Equal(0.5f, start.color.r);

        Do("hold 300 -300 2.5");
        Assert.True(tile.position.y < -300);
        Assert.NotEqual(background, camera.backgroundColor);
        Assert.InRange(camera.transform.position.x, 11, 14);
        Game.OnBaseHit();
        Host.Run(0.1f);
        Assert.NotEqual(0f, camera.transform.position.y);
        Host.Run(0.3f);
        Assert.Equal(0f, camera.transform.position.y);

        Assert.True(Host.Find("TokenPanel").activeSelf);
        SocialGlobalVar.boughtUnlock = true;
        Host.Step();
        Assert.False(Host.Find("TokenPanel").activeSelf);
    }

    [Fact]
    public void MusicShotsBloodAndSlowMotionPitch()
    {
        AudioSource audio = Find<AudioSource>("SoundManager");
        Assert.Contains("music", Do("tap StartButton"));
        Assert.True(audio.isPlaying);
        Shoot(Vector3.zero);
        Pooling.Instance.CreateBlood(Vector2.zero, 10, Color.red);
        Assert.Matches("^blood[123]$", audio.played[audio.played.Count - 1]);

        GameObject slow = (GameObject)Object.Instantiate(Get<GameObject>(Game, "pow_SlowPrefab"), Ship.transform.position, Quaternion.identity);
        slow.GetComponent<Orb>().Initialise();
        Host.Run(1);
        Assert.Equal(0.6f, Time.timeScale);
        Assert.Equal(0.6f, audio.pitch);
        Host.Run(2);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, audio.pitch);
    }
}
