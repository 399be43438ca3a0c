using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 2 to 5: steering and firing, the waves, kills, orbs and power-ups, with the hit rules and the
/// pools they rest on.
/// </summary>
public class CombatTests : Play
{
    static List<T> Live<T>()
    {
        List<T> found = new List<T>();
        foreach (GameObject g in Host.objects)
        {
            if (g.live && g.activeInHierarchy && g.GetComponent<T>() != null) found.Add(g.GetComponent<T>());
        }
        return found;
    }

    static Orb DropPowerUp(string prefab, Vector3 at)
    {
        GameObject orb = (GameObject)Object.Instantiate(Get<GameObject>(Game, prefab), at, Quaternion.identity);
        orb.GetComponent<Orb>().Initialise();
        return orb.GetComponent<Orb>();
    }

    static void SetWave(int wave)
    {
        typeof(GameController).GetField("trueWave", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game, wave);
    }

    [Fact]
    public void HoldingTheTouchSteersTheShipAndFiresUntilReleased()
    {
        StartPlaying();
        string line = Do("hold 200 -300 1");

        // The ship sits just above the touch.
        Vector3 ship = Ship.transform.position;
        Assert.InRange(ship.x, 190, 230);
        Assert.InRange(ship.y, -230, -200);
        Assert.Contains("shoot2", line);
        Assert.NotEmpty(Live<Bullet>());
        Assert.DoesNotContain("shoot2", Do("wait 1"));
    }

    [Fact]
    public void SequencesFollowTheWaveBannerAndMoveDown()
    {
        Do("tap StartButton");
        Assert.Contains("banner Wave 1", Do("wait 1.5"));
        Do("wait 3");

        Assert.Equal(1, Game.getTrueWaveNumber());
        Enemy first = Game.enemyList[0];
        float y = first.transform.position.y;
        Do("wait 1");
        Assert.True(first.transform.position.y < y);
    }

    [Fact]
    public void EveryShapeSpawnsAndMovesItsOwnWay()
    {
        EnemyType[] types = { EnemyType.TRIANGLE, EnemyType.CRESCENT, EnemyType.DIAMOND, EnemyType.RECTANGLE,
            EnemyType.BIG_TRIANGLE, EnemyType.BIG_CRESCENT, EnemyType.BIG_DIAMOND, EnemyType.BIG_RECTANGLE };
        List<Enemy> enemies = new List<Enemy>();
        foreach (EnemyType type in types) enemies.Add(Spawn(type, 0, 600));
        Host.Run(1.5f);

        foreach (Enemy e in enemies)
        {
            Assert.True(e.ready);
            Assert.NotEqual(600f, e.transform.position.y);
        }
        Assert.IsType<BigRectangle>(enemies[7]);
        // Spinning shapes turn their own way of moving with them.
        Assert.NotEqual(0f, enemies[3].transform.position.x);
    }

    [Fact]
    public void LaterWavesFallFaster()
    {
        Enemy slow = Spawn(EnemyType.TRIANGLE, -200, 600);
        Host.Run(1.2f);
        SetWave(40);
        Enemy fast = Spawn(EnemyType.TRIANGLE, 200, 600);
        float slowDrop = 600 - slow.transform.position.y;
        Host.Run(1.2f);

        Assert.True(600 - fast.transform.position.y > slowDrop + 100);
    }

    [Fact]
    public void EnemiesThatFlewOffDoNotHoldUpTheNextWave()
    {
        Enemy gone = Spawn(EnemyType.TRIANGLE, 0, 600);
        Object.Destroy(gone.gameObject);
        Do("tap StartButton");

        Assert.Contains("banner Wave 1", Do("wait 1.5"));
    }

    [Fact]
    public void ShotEnemySwellsDiesAndScoresWithAPointOrb()
    {
        StartPlaying();
        Enemy enemy = Spawn(EnemyType.TRIANGLE, 0, 200);
        string line = Do("hold 0 -300 1");

        Assert.True(enemy == null);
        Assert.Contains("explosion2", line);
        Assert.Equal(10, Find<Score>("Score").score);
        Assert.Contains(Live<Point>(), p => Get<tk2dTextMesh>(p, "text").text == "10");
        Assert.NotEmpty(Live<Orb>());
        Assert.Contains("score 10", Do("wait 0.5"));
    }

    [Fact]
    public void BulletsCostOneHitPointMissilesTwoAndBlastsKill()
    {
        Enemy big = Spawn(EnemyType.BIG_TRIANGLE, -300, 600);
        Enemy other = Spawn(EnemyType.BIG_TRIANGLE, 300, 600);
        // Not yet ready: the shot passes without a hit.
        Shoot(big.transform.position);
        Host.Run(0.4f);
        Shoot(big.transform.position);
        Shoot(big.transform.position);
        Assert.False(big.dead);
        Assert.Equal(Color.white, big.GetComponent<tk2dSprite>().color);
        Shoot(big.transform.position);
        Assert.True(big.dead);

        Object.Instantiate(Get<GameObject>(Find<Player>("Player"), "homingBullet"), other.transform.position, Quaternion.identity);
        Host.Run(0.1f);
        Assert.False(other.dead);
        Shoot(other.transform.position);
        Assert.True(other.dead);

        Enemy blasted = Spawn(EnemyType.BIG_RECTANGLE, 0, 0);
        Host.Run(0.4f);
        Object.Instantiate(Get<GameObject>(Game, "bombBlastPrefab"), Vector3.zero, Quaternion.identity);
        Host.Run(0.1f);
        Assert.True(blasted.dead);
    }

    [Fact]
    public void BigShapesSplitInTwoWhenTheyDie()
    {
        Enemy big = Spawn(EnemyType.BIG_DIAMOND, 0, 600);
        Host.Run(0.4f);
        Object.Instantiate(Get<GameObject>(Game, "bombBlastPrefab"), big.transform.position, Quaternion.identity);
        Host.Run(0.3f);

        Assert.Equal(2, Game.enemyList.Count);
        Assert.All(Game.enemyList, e => Assert.True(e is Diamond && e.isSpawnedFromBig));
    }

    [Fact]
    public void OrbsFallToTheShipAndPowerUpsArm()
    {
        StartPlaying();
        Orb orb = Pooling.Instance.CreateOrb(Ship.transform.position + new Vector3(0, 150, 0));
        orb.Initialise();
        Host.Run(1);
        Assert.Equal(5, Find<Score>("Score").score);
        Assert.False(orb.gameObject.activeSelf);

        DropPowerUp("pow_RapidFirePrefab", Ship.transform.position);
        string line = Do("hold 0 -300 1");
        Assert.Contains("RapidFire", line);
        Assert.Contains("shootRapidFire", line);
        Assert.InRange(int.Parse(Text("AmmoLabel")), 70, 99);
    }

    [Fact]
    public void SpreadAndHomingShotsRunOutOfAmmo()
    {
        StartPlaying();
        DropPowerUp("pow_SpreadshotPrefab", Ship.transform.position);
        Assert.Contains("shootSpreadShot", Do("hold 0 -300 1"));
        DropPowerUp("pow_HomingPrefab", Ship.transform.position);
        string line = Do("hold 0 -300 1");
        Assert.Contains("shootHoming", line);
        Assert.DoesNotContain("shootSpreadShot", line);
        Assert.NotEmpty(Live<HomingBullet>());

        Do("hold 0 -300 8");
        Assert.Equal(string.Empty, Text("AmmoLabel"));
        Assert.Contains("shoot2", Do("hold 0 -300 0.5"));
    }

    [Fact]
    public void HomingMissilesWithNoTargetClimbOffTheTop()
    {
        StartPlaying();
        DropPowerUp("pow_HomingPrefab", Ship.transform.position);
        Assert.Contains("shootHoming", Do("hold 0 -300 0.2"));
        Do("wait 1");
        Assert.Equal(2, Live<HomingBullet>().Count);
        Assert.All(Live<HomingBullet>(), m => Assert.InRange(m.transform.position.x, -100, 100));

        Do("wait 2");
        Assert.Empty(Live<HomingBullet>());
    }

    [Fact]
    public void PowerUpOrbsAreDestroyedNotPooled()
    {
        StartPlaying();
        Orb bomb = DropPowerUp("pow_BombPrefab", Ship.transform.position);
        Enemy near = Spawn(EnemyType.BIG_RECTANGLE, 200, -300);
        Host.Run(1);

        Assert.True(bomb == null);
        Assert.True(near.dead);
        for (int i = 0; i < 20; i++) Assert.False(Pooling.Instance.CreateOrb(Vector2.zero) == bomb);
    }

    [Fact]
    public void PoolsHandOutFreeObjectsThenTheOldestButNeverALiveOrb()
    {
        List<Bullet> bullets = new List<Bullet>();
        for (int i = 0; i < 101; i++) bullets.Add(Pooling.Instance.CreateBullet(Vector2.zero));
        Assert.Same(bullets[0], bullets[100]);
        Assert.Equal(100, new HashSet<Bullet>(bullets).Count);
        // A bullet that leaves the screen is free again at once.
        bullets[50].Initialise(Color.white);
        bullets[50].SetSpeed(new Vector2(0, 100000));
        Host.Run(0.1f);
        Assert.Same(bullets[50], Pooling.Instance.CreateBullet(Vector2.zero));

        HashSet<Orb> orbs = new HashSet<Orb>();
        for (int i = 0; i < 22; i++) orbs.Add(Pooling.Instance.CreateOrb(Vector2.zero));
        Assert.Equal(22, orbs.Count);
        Assert.All(orbs, o => Assert.True(o.gameObject.activeSelf));
    }
}
