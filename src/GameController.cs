/*
 * Runs one round of a wave shooter: PlayGame spends a token, then starts two named coroutines,
 * C_PlayGame to reset the base, score and interface, and C_SpawnEnemies to launch spawn sequences
 * with gaps that shrink over time. Every spawned enemy goes into enemyList and is wired to
 * OnEnemyDie, which removes it, drops an orb and sometimes a power-up, splits big enemies into two
 * small ones, and raises enemyCleared so the spawn loop can move on early. OnBaseHit counts baseHP
 * down, and at zero GameOverAfterTime stops the named coroutines and reports the score. Slow and
 * the base kill both act on Time.timeScale, and the base kill cancels any slow in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide controller reached through the static Instance; other objects query it for bounds,
/// the player position, a random target and the wave count.
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// The base's starting hit count; each base hit removes one.
    /// </summary>
    private const int fullHP = 20;

    /// <summary>
    /// Assigned in Awake, so Instance stays null until this object has woken.
    /// </summary>
    private static GameController instance;

    [SerializeField] private GameObject logo;
    [SerializeField] private GameObject credit;
    [SerializeField] private tk2dUIItem freeGameBtn;
    [SerializeField] private tk2dUIItem startGameBtn;

    [SerializeField] private GameObject blastPrefab;
    [SerializeField] private GameObject trianglePrefab;
    [SerializeField] private GameObject crescentPrefab;
    [SerializeField] private GameObject diamondPrefab;
    [SerializeField] private GameObject rectanglePrefab;
    [SerializeField] private GameObject big_trianglePrefab;
    [SerializeField] private GameObject big_crescentPrefab;
    [SerializeField] private GameObject big_diamondPrefab;
    [SerializeField] private GameObject big_rectanglePrefab;
    public List<Enemy> enemyList;

    [SerializeField] private Transform[] spawnPosList;

    [SerializeField] private Player player;

    [SerializeField] private Transform left, right, bottom;
    [SerializeField] private tk2dSprite baseSprite;
    [SerializeField] private tk2dTextMesh baseDamageLabel;
    /// <summary>
    /// Hits left on the base. C_PlayGame sets it to fullHP and only OnBaseHit lowers it, stopping
    /// at zero.
    /// </summary>
    private int baseHP;
    /// <summary>
    /// Percentage currently shown on the base label. BaseDamageUpdate counts it down toward the
    /// real value one step at a time, so the label lags behind baseHP.
    /// </summary>
    private int displayHPPercentage;

    [SerializeField] private WaveLabel waveLabel;
    [SerializeField] private Score score;

    [SerializeField] private GameObject pow_RapidFirePrefab;
    [SerializeField] private GameObject pow_SpreadshotPrefab;
    [SerializeField] private GameObject pow_HomingPrefab;
    [SerializeField] private GameObject pow_SlowPrefab;
    [SerializeField] private GameObject pow_BombPrefab;
    [SerializeField] private GameObject bombBlastPrefab;

    public Material cyanTrail;
    public Material whiteTrail;
    public Material orangeTrail;
    public Material greenTrail;

    public LevelBar levelBar;

    [SerializeField] private GameCamera gameCamera;

    /// <summary>
    /// Set at the very start of GameOverAfterTime. From then on Respawn, C_Respawn and OnEnemyDie
    /// skip their game-only work.
    /// </summary>
    private bool gameover;

    /// <summary>
    /// True from C_PlayGame until GameOver runs, which is about 1.1 seconds after the base reaches
    /// zero, so it stays true for a short time after gameover is set.
    /// </summary>
    public bool gamePlaying;

    /// <summary>
    /// Kills left before the next power-up roll. The first roll comes after 6 kills, and each later
    /// roll comes after 8 to 11.
    /// </summary>
    private int enemyLeftBeforePowerup = 6;

    /// <summary>
    /// Reset at the top of every spawn iteration and set by OnEnemyDie when enemyList empties. It
    /// ends both the wave-end wait and the timed wait early.
    /// </summary>
    private bool enemyCleared;

    /// <summary>
    /// Counts spawn iterations. Every ten iterations form one displayed wave.
    /// </summary>
    private int trueWave;


    public static GameController Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Returns null on an empty list; otherwise Random.Range with an int upper bound excludes
    /// enemyList.Count, so every index can be chosen.
    /// </summary>
    public Enemy GetRandomEnemy()
    {
        if (enemyList.Count == 0) return null;
        return enemyList[UnityEngine.Random.Range(0, enemyList.Count)];
    }

    public Vector3 GetPlayerPosition()
    {
        return player.transform.position;
    }
    /// <summary>
    /// GetLeft, GetRight and GetBottom read world coordinates from marker transforms set in the
    /// inspector; GetBottom also places the game-over blast.
    /// </summary>
    public float GetLeft()
    {
        return left.position.x;
    }

    public float GetRight()
    {
        return right.position.x;
    }

    public float GetBottom()
    {
        return bottom.position.y;
    }

    /// <summary>
    /// Raw iteration count, not the wave number on the label: 25 here shows as wave 3.
    /// </summary>
    public int getTrueWaveNumber()
    {
        return trueWave;
    }

    /// <summary>
    /// Wires the buttons and the player death event. It also hides the player until a game starts.
    /// </summary>
    private void Awake()
    {
        instance = this;
        freeGameBtn.OnUp += ShowFreeAd;
        startGameBtn.OnUp += () => PlayGame();
        // Created here so that CreateEnemy and OnEnemyDie have a list before the first spawn.
        enemyList = new List<Enemy>();
        player.onDie += Respawn;
        player.gameObject.SetActive(false);
    }

    /// <summary>
    /// Proceeds only if SocialController lets a token be spent. On failure nothing starts and it
    /// returns false. Both coroutines are started by string name, because GameOverAfterTime can
    /// only stop them by name.
    /// </summary>
    public bool PlayGame()
    {
        if (SocialController.Instance.SpendToken())
        {
            SocialController.Instance.PlayGame();
            // C_PlayGame runs its setup in this same frame, before C_SpawnEnemies starts, so
            // baseHP and the score are reset before any enemy appears.
            StartCoroutine("C_PlayGame");
            StartCoroutine("C_SpawnEnemies");
            return true;
        }
        return false;

    }

    /// <summary>
    /// Handler for the player's onDie event. While the game is running it shakes the camera and
    /// brings the player back after three seconds.
    /// </summary>
    private void Respawn(Player player)
    {
        if (!gameover)
        {
            gameCamera.ShakeIt();
            StartCoroutine("C_Respawn");
        }
    }

    private IEnumerator C_Respawn()
    {
        yield return new WaitForSeconds(3);
        // Checked again after the wait, because the base can fall during those three seconds.
        if (!gameover)
        {
            player.gameObject.SetActive(true);
            player.StartMoving();

        }
    }

    /// <summary>
    /// Resets the interface, the player, base health, score and level bar for a new round.
    /// </summary>
    private IEnumerator C_PlayGame()
    {
        gamePlaying = true;
        SoundManager.Instance.PlayMusic();
        logo.SetActive(false);
        credit.SetActive(false);
        freeGameBtn.gameObject.SetActive(false);
        startGameBtn.gameObject.SetActive(false);
        player.gameObject.SetActive(true);
        player.StartMoving();

        gameover = false;

        // With fullHP at 20, each hit is worth 5 percent on the label.
        baseHP = fullHP;
        displayHPPercentage = 100;
        baseDamageLabel.text = displayHPPercentage.ToString() + "%";
        score.score = 0;
        levelBar.ResetLevel();

        // Keeps the coroutine alive until GameOverAfterTime stops it by name.
        while (true)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Endless spawn loop. Each pass may pause for a wave break, waits until the player is alive
    /// and ready, starts one sequence chosen by difficulty, then waits a shrinking time or until
    /// the field is cleared.
    /// </summary>
    private IEnumerator C_SpawnEnemies()
    {
        // Grows by 0.1 per iteration. The gap after the first pick is 4.9 seconds, and after the
        // 40th it reaches the 1-second floor.
        float durationCut = 0;

        // Difficulty counter, starting at 3, that widens the range of sequence indices.
        int level = 3;
        trueWave = 0;
        for (; ; )
        {
            // Cleared before the waits so that a kill left over from the last iteration cannot end
            // them.
            enemyCleared = false;

            //end of wave stuff
            if (trueWave % 10 == 0)
            {
                // At trueWave 0, 10, 20 and so on, it waits for the field to empty before showing
                // the next wave number. It also waits on the very first pass, which matters if
                // enemies remain from an earlier round.
                while (enemyList.Count > 0 && !enemyCleared)
                {
                    yield return null;
                    // Enemies that flew off are destroyed without dying, so only this drops them.
                    enemyList.RemoveAll(e => e == null);
                }
                yield return new WaitForSeconds(1f);
                // trueWave 0 shows wave 1, and trueWave 10 shows wave 2.
                waveLabel.AppearWave((trueWave / 10) + 1);
                yield return new WaitForSeconds(3f);          
            }

            // Spawning pauses while the player is dead or not yet ready, so no sequence starts
            // during a respawn.
            while (player.dead || !player.ready)
            {
                yield return null;
            }

            // Random.Range with ints excludes the upper bound, and equal bounds return the lower
            // one. At level 3 it gives Range(0, 1), so sequence 0. At level 30 it gives 5 to 9.
            // From level 120 on it gives 20 to 27, the caps keeping the index inside the 28 cases.
            int randSeq = UnityEngine.Random.Range(Mathf.Min(20, level / 6), Mathf.Min(28, level / 3));
            level++;

            // The sequence runs as its own coroutine and is not awaited. A long sequence can
            // therefore still be spawning when the next one starts.
            switch (randSeq)
            {
                case 0:
                    StartCoroutine(C_Seq0());
                    break;
                case 1:
                    StartCoroutine(C_Seq1());
                    break;
                case 2:
                    StartCoroutine(C_Seq2());
                    break;
                case 3:
                    StartCoroutine(C_Seq3());
                    break;
                case 4:
                    StartCoroutine(C_Seq4());
                    break;
                case 5:
                    StartCoroutine(C_Seq5());
                    break;
                case 6:
                    StartCoroutine(C_Seq6());
                    break;
                case 7:
                    StartCoroutine(C_Seq7());
                    break;
                case 8:
                    StartCoroutine(C_Seq8());
                    break;
                case 9:
                    StartCoroutine(C_Seq9());
                    break;
                case 10:
                    StartCoroutine(C_Seq10());
                    break;
                case 11:
                    StartCoroutine(C_Seq11());
                    break;
                case 12:
                    StartCoroutine(C_Seq12());
                    break;
                case 13:
                    StartCoroutine(C_Seq13());
                    break;
                case 14:
                    StartCoroutine(C_Seq14());
                    break;
                case 15:
                    StartCoroutine(C_Seq15());
                    break;
                case 16:
                    StartCoroutine(C_Seq16());
                    break;
                case 17:
                    StartCoroutine(C_Seq17());
                    break;
                case 18:
                    StartCoroutine(C_Seq18());
                    break;
                case 19:
                    StartCoroutine(C_Seq19());
                    break;
                case 20:
                    StartCoroutine(C_Seq20());
                    break;
                case 21:
                    StartCoroutine(C_Seq21());
                    break;
                case 22:
                    StartCoroutine(C_Seq22());
                    break;
                case 23:
                    StartCoroutine(C_Seq23());
                    break;
                case 24:
                    StartCoroutine(C_Seq24());
                    break;
                case 25:
                    StartCoroutine(C_Seq25());
                    break;
                case 26:
                    StartCoroutine(C_Seq26());
                    break;
                case 27:
                    StartCoroutine(C_Seq27());
                    break;
                default:
                    break;
            }
            durationCut += 0.1f;
            trueWave++;
            // The floor keeps the gap at no less than 1 second. Time.deltaTime is scaled, so
            // during a slow this wait lasts longer in real time.
            float waitDuration = Mathf.Max(1f, 5f - durationCut);
            // A kill that empties enemyList ends the gap early, even while a delayed sequence
            // still has enemies to spawn.
            while (!enemyCleared && waitDuration > 0)
            {
                waitDuration -= Time.deltaTime;
                yield return null;
            }
        }
    }

    #region sequences
    /// <summary>
    /// Each sequence spawns enemies at fixed world positions through CreateEnemy, with optional
    /// delays between groups; positions are world units passed straight to Instantiate.
    /// </summary>
    private IEnumerator C_Seq0()
    {
        CreateEnemy(new Vector2(-200, 900), EnemyType.CRESCENT);
        CreateEnemy(new Vector2(200, 900), EnemyType.CRESCENT);
        yield break;
    }
    private IEnumerator C_Seq1()
    {
        CreateEnemy(new Vector2(-300, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.5f);
        CreateEnemy(new Vector2(300, 900), EnemyType.TRIANGLE);
    }
    private IEnumerator C_Seq2()
    {
        CreateEnemy(new Vector2(300, 900), EnemyType.DIAMOND);
        yield return new WaitForSeconds(0.5f);
        CreateEnemy(new Vector2(0, 900), EnemyType.DIAMOND);
        yield return new WaitForSeconds(0.5f);
        CreateEnemy(new Vector2(-300, 900), EnemyType.DIAMOND);
    }
    private IEnumerator C_Seq3()
    {
        CreateEnemy(new Vector2(-400, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.4f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.4f);
        CreateEnemy(new Vector2(200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.4f);
        CreateEnemy(new Vector2(400, 900), EnemyType.TRIANGLE);
    }
    private IEnumerator C_Seq4()
    {
        CreateEnemy(new Vector2(200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(0, 900), EnemyType.DIAMOND);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.TRIANGLE);
    }
    private IEnumerator C_Seq5()
    {
        CreateEnemy(new Vector2(0, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.1f);
        CreateEnemy(new Vector2(200, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.1f);
        CreateEnemy(new Vector2(-400, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.1f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.1f);
        CreateEnemy(new Vector2(400, 900), EnemyType.CRESCENT);
    }
    private IEnumerator C_Seq6()
    {
        CreateEnemy(new Vector2(-400, 900), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(400, 900), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(0, 900), EnemyType.CRESCENT);
        yield break;
    }
    private IEnumerator C_Seq7()
    {
        CreateEnemy(new Vector2(0, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(200, 900), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(-200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(400, 900), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(-400, 900), EnemyType.TRIANGLE);
    }
    private IEnumerator C_Seq8()
    {
        CreateEnemy(new Vector2(0, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(200, 900), EnemyType.CRESCENT);
        CreateEnemy(new Vector2(-200, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(400, 900), EnemyType.CRESCENT);
        CreateEnemy(new Vector2(-400, 900), EnemyType.CRESCENT);
    }
    private IEnumerator C_Seq9()
    {
        // Nine diamonds from one point, 0.3 seconds apart, so the sequence lasts about 2.7
        // seconds.
        for (int i = 0; i < 9; i++)
        {
            CreateEnemy(new Vector2(-400, 800), EnemyType.DIAMOND);
            yield return new WaitForSeconds(0.3f);
        }
    }
    private IEnumerator C_Seq10()
    {
        CreateEnemy(new Vector2(-400, 800), EnemyType.DIAMOND);
        CreateEnemy(new Vector2(400, 800), EnemyType.DIAMOND);
        CreateEnemy(new Vector2(0, 800), EnemyType.DIAMOND);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(-400, 900), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(400, 900), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(0, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(-400, 800), EnemyType.DIAMOND);
        CreateEnemy(new Vector2(400, 800), EnemyType.DIAMOND);
        CreateEnemy(new Vector2(0, 800), EnemyType.DIAMOND);
    }
    private IEnumerator C_Seq11()
    {
        CreateEnemy(new Vector2(-400, 800), EnemyType.RECTANGLE);
        CreateEnemy(new Vector2(0, 800), EnemyType.RECTANGLE);
        CreateEnemy(new Vector2(400, 800), EnemyType.RECTANGLE);
        yield break;
    }
    private IEnumerator C_Seq12()
    {
        CreateEnemy(new Vector2(-400, 900), EnemyType.RECTANGLE);
        CreateEnemy(new Vector2(400, 900), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(0, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(-400, 800), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(0, 800), EnemyType.RECTANGLE);
        CreateEnemy(new Vector2(400, 800), EnemyType.TRIANGLE);
        yield break;
    }
    private IEnumerator C_Seq13()
    {
        CreateEnemy(new Vector2(0, 800), EnemyType.BIG_RECTANGLE);
        yield break;
    }
    private IEnumerator C_Seq14()
    {
        CreateEnemy(new Vector2(-400, 800), EnemyType.BIG_RECTANGLE);
        CreateEnemy(new Vector2(0, 800), EnemyType.BIG_RECTANGLE);
        CreateEnemy(new Vector2(400, 800), EnemyType.BIG_RECTANGLE);
        yield break;
    }
    private IEnumerator C_Seq15()
    {
        CreateEnemy(new Vector2(-200, 800), EnemyType.BIG_RECTANGLE);
        CreateEnemy(new Vector2(200, 800), EnemyType.BIG_RECTANGLE);
        yield return new WaitForSeconds(0.5f);
        CreateEnemy(new Vector2(-400, 900), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(400, 900), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(0, 900), EnemyType.TRIANGLE);
    }
    private IEnumerator C_Seq16()
    {
        CreateEnemy(new Vector2(0, 800), EnemyType.BIG_RECTANGLE);
        yield return new WaitForSeconds(0.5f);
        // Four pairs of diamonds at ±400, 0.3 seconds apart, after one big rectangle.
        for (int i = 0; i < 4; i++)
        {
            CreateEnemy(new Vector2(-400, 850), EnemyType.DIAMOND);
            CreateEnemy(new Vector2(400, 850), EnemyType.DIAMOND);
            yield return new WaitForSeconds(0.3f);
        }
    }
    private IEnumerator C_Seq17()
    {
        CreateEnemy(new Vector2(0, 800), EnemyType.BIG_TRIANGLE);
        yield return new WaitForSeconds(0.6f);
        CreateEnemy(new Vector2(-200, 800), EnemyType.BIG_TRIANGLE);
        CreateEnemy(new Vector2(200, 800), EnemyType.BIG_TRIANGLE);
        yield return new WaitForSeconds(0.6f);
        CreateEnemy(new Vector2(-300, 800), EnemyType.TRIANGLE);
        CreateEnemy(new Vector2(300, 800), EnemyType.TRIANGLE);
    }
    private IEnumerator C_Seq18()
    {
        CreateEnemy(new Vector2(-400, 800), EnemyType.DIAMOND);
        CreateEnemy(new Vector2(400, 800), EnemyType.DIAMOND);
        CreateEnemy(new Vector2(0, 800), EnemyType.DIAMOND);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(-400, 900), EnemyType.BIG_TRIANGLE);
        CreateEnemy(new Vector2(400, 900), EnemyType.BIG_TRIANGLE);
        CreateEnemy(new Vector2(0, 900), EnemyType.BIG_TRIANGLE);
        yield return new WaitForSeconds(0.3f);
        CreateEnemy(new Vector2(-400, 800), EnemyType.DIAMOND);
        CreateEnemy(new Vector2(400, 800), EnemyType.DIAMOND);
        CreateEnemy(new Vector2(0, 800), EnemyType.DIAMOND);
    }
    private IEnumerator C_Seq19()
    {
        CreateEnemy(new Vector2(-400, 800), EnemyType.BIG_RECTANGLE);
        CreateEnemy(new Vector2(0, 800), EnemyType.BIG_RECTANGLE);
        CreateEnemy(new Vector2(400, 800), EnemyType.BIG_RECTANGLE);
        yield return new WaitForSeconds(1f);
        CreateEnemy(new Vector2(-400, 800), EnemyType.BIG_RECTANGLE);
        CreateEnemy(new Vector2(0, 800), EnemyType.BIG_RECTANGLE);
        CreateEnemy(new Vector2(400, 800), EnemyType.BIG_RECTANGLE);
    }
    private IEnumerator C_Seq20()
    {
        CreateEnemy(new Vector2(-200, 900), EnemyType.CRESCENT);
        CreateEnemy(new Vector2(200, 900), EnemyType.CRESCENT);
        yield break;
    }

    private IEnumerator C_Seq21()
    {
        CreateEnemy(new Vector2(-400, 900), EnemyType.BIG_TRIANGLE);
        CreateEnemy(new Vector2(400, 900), EnemyType.BIG_TRIANGLE);
        CreateEnemy(new Vector2(0, 900), EnemyType.BIG_TRIANGLE);
        CreateEnemy(new Vector2(-400, 600), EnemyType.BIG_RECTANGLE);
        CreateEnemy(new Vector2(0, 600), EnemyType.BIG_RECTANGLE);
        CreateEnemy(new Vector2(400, 600), EnemyType.BIG_RECTANGLE);
        yield break;
    }

    /// <summary>
    /// Ten triangles that sweep from left to right, back to the left, then right again, 0.2 seconds
    /// apart, for about 2 seconds in total.
    /// </summary>
    private IEnumerator C_Seq22()
    {
        CreateEnemy(new Vector2(-400, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(400, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-400, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(200, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(400, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.2f);

    }
    private IEnumerator C_Seq23()
    {
        CreateEnemy(new Vector2(-300, 900), EnemyType.TRIANGLE);
        yield return new WaitForSeconds(0.5f);
        CreateEnemy(new Vector2(300, 900), EnemyType.TRIANGLE);
    }
    private IEnumerator C_Seq24()
    {
        CreateEnemy(new Vector2(-400, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(200, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(400, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(200, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-400, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(200, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(400, 900), EnemyType.RECTANGLE);
        yield return new WaitForSeconds(0.2f);
    }
    private IEnumerator C_Seq25()
    {
        CreateEnemy(new Vector2(-400, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(200, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(400, 900), EnemyType.BIG_CRESCENT);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(200, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-400, 900), EnemyType.BIG_CRESCENT);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(-200, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(200, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.2f);
        CreateEnemy(new Vector2(400, 900), EnemyType.CRESCENT);
        yield return new WaitForSeconds(0.2f);
    }
    private IEnumerator C_Seq26()
    {
        // Spawns much lower than the other sequences, at y 200 and 500, mixing all four big types.
        CreateEnemy(new Vector2(0, 200), EnemyType.BIG_RECTANGLE);
        yield return new WaitForSeconds(0.5f);
        CreateEnemy(new Vector2(-300, 500), EnemyType.BIG_TRIANGLE);
        CreateEnemy(new Vector2(0, 500), EnemyType.BIG_DIAMOND);
        CreateEnemy(new Vector2(300, 500), EnemyType.BIG_CRESCENT);
        yield return new WaitForSeconds(0.4f);
        CreateEnemy(new Vector2(-300, 500), EnemyType.BIG_CRESCENT);
        CreateEnemy(new Vector2(0, 500), EnemyType.BIG_DIAMOND);
        CreateEnemy(new Vector2(300, 500), EnemyType.BIG_TRIANGLE);
        yield break;
    }
    private IEnumerator C_Seq27()
    {
        // Nine rectangles from the same point, 0.25 seconds apart.
        for (int i = 0; i < 9; i++)
        {
            CreateEnemy(new Vector2(0, 500), EnemyType.RECTANGLE);
            yield return new WaitForSeconds(0.25f);
        }
    }
    #endregion

    /// <summary>
    /// Instantiates the prefab for the given type, adds it to enemyList, initialises it and
    /// subscribes OnEnemyDie. isSpawnedFromBig is applied only to the four small types.
    /// </summary>
    private void CreateEnemy(Vector2 pos, EnemyType type, bool isSpawnedFromBig = false)
    {

        GameObject e = null;
        switch (type)
        {
            case EnemyType.TRIANGLE:
                e = (GameObject)Instantiate(trianglePrefab, pos, Quaternion.identity);
                // OnEnemyDie passes true here for halves split from a big enemy; sequences use the
                // default false.
                e.GetComponent<Enemy>().isSpawnedFromBig = isSpawnedFromBig;
                break;
            case EnemyType.CRESCENT:
                e = (GameObject)Instantiate(crescentPrefab, pos, Quaternion.identity);
                e.GetComponent<Enemy>().isSpawnedFromBig = isSpawnedFromBig;
                break;
            case EnemyType.DIAMOND:
                e = (GameObject)Instantiate(diamondPrefab, pos, Quaternion.identity);
                e.GetComponent<Enemy>().isSpawnedFromBig = isSpawnedFromBig;
                break;
            case EnemyType.RECTANGLE:
                e = (GameObject)Instantiate(rectanglePrefab, pos, Quaternion.identity);
                e.GetComponent<Enemy>().isSpawnedFromBig = isSpawnedFromBig;
                break;
            // Big prefabs never receive isSpawnedFromBig.
            case EnemyType.BIG_TRIANGLE:
                e = (GameObject)Instantiate(big_trianglePrefab, pos, Quaternion.identity);
                break;
            case EnemyType.BIG_CRESCENT:
                e = (GameObject)Instantiate(big_crescentPrefab, pos, Quaternion.identity);
                break;
            case EnemyType.BIG_DIAMOND:
                e = (GameObject)Instantiate(big_diamondPrefab, pos, Quaternion.identity);
                break;
            case EnemyType.BIG_RECTANGLE:
                e = (GameObject)Instantiate(big_rectanglePrefab, pos, Quaternion.identity);
                break;
        }

        // e stays null only for a type that no case matches, and then nothing is tracked.
        if (e != null)
        {
            // Added before Initialise and before the subscription, so the enemy is in the list
            // from the moment it exists.
            this.enemyList.Add(e.GetComponent<Enemy>());
            e.GetComponent<Enemy>().Initialise();
            e.GetComponent<Enemy>().onDie += OnEnemyDie;
        }
    }

    /// <summary>
    /// Handles every tracked enemy's death: it untracks the enemy, spawns an orb, rolls a power-up,
    /// splits big enemies, updates the cleared flag and scores. Orbs and points still happen after
    /// game over; power-ups and splits do not.
    /// </summary>
    private void OnEnemyDie(Enemy enemy)
    {
        // Removing the enemy first means the count check further down sees the list without it.
        enemyList.Remove(enemy);

        // A pooled orb appears at the death point for every kill.
        Orb orb = Pooling.Instance.CreateOrb(enemy.transform.position);
        orb.Initialise();

        // After game over, kills neither count toward power-ups nor split.
        if (!gameover)
        {
            enemyLeftBeforePowerup--;
            if (enemyLeftBeforePowerup <= 0)
            {

                // Values 0 to 17. The ranges 0–3, 4–7 and 8–11 give rapid fire, spreadshot and
                // homing, 4 chances each. 12 gives slow (1 chance), 13–14 give bomb (2 chances),
                // and 15–17 give nothing, so 3 rolls in 18 drop no power-up.
                int rand = UnityEngine.Random.Range(0, 18);
                if (rand < 4)
                {
                    GameObject obj = (GameObject)Instantiate(pow_RapidFirePrefab, enemy.transform.position, Quaternion.identity);
                    obj.GetComponent<Orb>().Initialise();
                }
                else if (rand < 8)
                {
                    GameObject obj = (GameObject)Instantiate(pow_SpreadshotPrefab, enemy.transform.position, Quaternion.identity);
                    obj.GetComponent<Orb>().Initialise();
                }
                else if (rand < 12)
                {
                    GameObject obj = (GameObject)Instantiate(pow_HomingPrefab, enemy.transform.position, Quaternion.identity);
                    obj.GetComponent<Orb>().Initialise();
                }
                else if (rand < 13)
                {
                    GameObject obj = (GameObject)Instantiate(pow_SlowPrefab, enemy.transform.position, Quaternion.identity);
                    obj.GetComponent<Orb>().Initialise();
                }
                else if (rand < 15)
                {
                    GameObject obj = (GameObject)Instantiate(pow_BombPrefab, enemy.transform.position, Quaternion.identity);
                    obj.GetComponent<Orb>().Initialise();
                }

                // The next roll comes after 8 to 11 more kills, the upper bound 12 being excluded.
                enemyLeftBeforePowerup = UnityEngine.Random.Range(8, 12);

            }

            // A big enemy splits into two small ones of its shape, 50 units to each side (150 for
            // the rectangle). Because they enter enemyList before the count check below, killing a
            // big enemy never marks the field as cleared.
            if (enemy is BigTriangle)
            {
                CreateEnemy(enemy.transform.position + new Vector3(-50, 0, 0), EnemyType.TRIANGLE, true);
                CreateEnemy(enemy.transform.position + new Vector3(50, 0, 0), EnemyType.TRIANGLE, true);
            }
            else if (enemy is BigCrescent)
            {
                CreateEnemy(enemy.transform.position + new Vector3(-50, 0, 0), EnemyType.CRESCENT, true);
                CreateEnemy(enemy.transform.position + new Vector3(50, 0, 0), EnemyType.CRESCENT, true);
            }
            else if (enemy is BigDiamond)
            {
                CreateEnemy(enemy.transform.position + new Vector3(-50, 0, 0), EnemyType.DIAMOND, true);
                CreateEnemy(enemy.transform.position + new Vector3(50, 0, 0), EnemyType.DIAMOND, true);
            }
            else if (enemy is BigRectangle)
            {
                CreateEnemy(enemy.transform.position + new Vector3(-150, 0, 0), EnemyType.RECTANGLE, true);
                CreateEnemy(enemy.transform.position + new Vector3(150, 0, 0), EnemyType.RECTANGLE, true);
            }
        }
        // The flag only turns on here. The spawn loop turns it off again.
        if (enemyList.Count <= 0) enemyCleared = true;
        // Points come from the enemy's own value and pop up at its position.
        ScorePoint(enemy.points, enemy.transform.position);
    }

    /// <summary>
    /// Shows a pooled popup with the points and adds them to the running score. The popup is
    /// parented to the right bound transform.
    /// </summary>
    public void ScorePoint(int points, Vector2 position)
    {
        Point point = Pooling.Instance.CreatePoint(position);
        point.Initialise(points);
        score.score += points;
        // Reparenting happens after Initialise, so the popup's position is set before it joins
        // that hierarchy.
        point.transform.parent = right;
    }

    /// <summary>
    /// Each hit removes one point of baseHP and restarts the flash and the label count. The hit
    /// that reaches zero cancels any slow, restores normal speed and starts the game-over sequence
    /// once.
    /// </summary>
    public void OnBaseHit()
    {
        // The shake happens on every hit, even after the base is already at zero.
        gameCamera.ShakeIt();
        if (baseHP > 0)
        {
            baseHP--;
            // Stopping by name and starting again makes a new hit restart the fade at full alpha
            // instead of running a second fade beside it.
            StopCoroutine("BaseColorFade");
            StartCoroutine("BaseColorFade");
            StopCoroutine("BaseDamageUpdate");
            StartCoroutine("BaseDamageUpdate");
            // Only the hit that brings baseHP from 1 to 0 gets here, since the outer check blocks
            // further decrements.
            if (baseHP <= 0)
            {
                // The slow is cancelled first so it cannot change the time scale again after this
                // reset to 1.
                StopCoroutine("C_ResumeSpeedAfterTime");
                Time.timeScale = 1f;
                SoundManager.Instance.UpdatePitchToTimeScale();
                StartCoroutine(GameOverAfterTime());
            }
        }
    }

    /// <summary>
    /// Plays the explosion sound and spawns the bomb blast prefab at the player's position.
    /// </summary>
    public void Bomb()
    {
        SoundManager.Instance.PlaySound("explosionBig", 0.7f);
        Instantiate(bombBlastPrefab, player.transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Pitch is synced at once; C_ResumeSpeedAfterTime then changes the time scale. Started by name
    /// so a base kill or a later slow can cancel it.
    /// </summary>
    public void Slow()
    {
        SoundManager.Instance.UpdatePitchToTimeScale();
        StopCoroutine("C_ResumeSpeedAfterTime");
        StartCoroutine("C_ResumeSpeedAfterTime");
    }

    /// <summary>
    /// Slows the game toward 0.6, holds it there, then eases back to 1. Started by name from Slow,
    /// so a new slow or a base kill restarts or ends it.
    /// </summary>
    private IEnumerator C_ResumeSpeedAfterTime()
    {
        // Ramps from the current scale down to 0.6 at twice the scaled frame time, at most about 0.2
        // seconds of game time. Pitch follows the time scale every frame.
        for (float t = Time.timeScale; t > 0.6f; t -= Time.deltaTime * 2f)
        {
            Time.timeScale = t;
            SoundManager.Instance.UpdatePitchToTimeScale();
            yield return null;
        }
        Time.timeScale = 0.6f;
        SoundManager.Instance.UpdatePitchToTimeScale();

        // WaitForSeconds uses scaled time, so at 0.6 this hold lasts about 3.3 real seconds.
        yield return new WaitForSeconds(2f);

        // Climbs 0.4 by scaled frame time, about 0.4 seconds of game time, then snaps to exactly
        // 1.
        for (float t = 0.6f; t < 1f; t += Time.deltaTime)
        {
            Time.timeScale = t;
            SoundManager.Instance.UpdatePitchToTimeScale();
            yield return null;
        }
        Time.timeScale = 1f;
        SoundManager.Instance.UpdatePitchToTimeScale();


    }

    /// <summary>
    /// Ends the round: it stops respawns and the named coroutines at once, shows a blast at the
    /// base after 0.1 seconds, then finishes the game a second later.
    /// </summary>
    private IEnumerator GameOverAfterTime()
    {
        // Set before anything else so that deaths and respawns in the meantime skip their
        // game-only work.
        gameover = true;
        player.StopRespawn();
        // These stop by name because they were started with string names; coroutines started from
        // an IEnumerator are not affected.
        StopCoroutine("C_Respawn");
        StopCoroutine("C_PlayGame");
        StopCoroutine("C_SpawnEnemies");

        // The delays use scaled time, but OnBaseHit has already reset the scale to 1 before
        // starting this.
        yield return new WaitForSeconds(.1f);
        Instantiate(blastPrefab, new Vector3(0, GetBottom(), 0), Quaternion.identity);
        yield return new WaitForSeconds(1f);
        GameOver();
        SoundManager.Instance.PlaySound("GameOver", 1f);
    }

    /// <summary>
    /// Ends the player's run, clears gamePlaying and reports the final score.
    /// </summary>
    private void GameOver()
    {
        player.EndGame();
        gamePlaying = false;
        SocialController.Instance.GameOver(score.score);
        // The score is reported before it is overwritten with -1.
        score.score = -1;
    }

    /// <summary>
    /// Runs the same token check and start path as PlayGame.
    /// </summary>
    public bool ResetGame()
    {
        return PlayGame();
    }

    public void ShowFreeAd()
    {
        Ads.Instance.ShowMoreGames();
    }


    public bool IsPlayerDead()
    {
        return player.dead;
    }

    /// <summary>
    /// Tints the base red and the label white, fading alpha from 1 toward 0 over about one second
    /// of scaled time.
    /// </summary>
    private IEnumerator BaseColorFade()
    {
        float alpha = 1f;
        while (alpha > 0)
        {
            baseSprite.color = new Color(1f, 0f, 0f, alpha);
            baseDamageLabel.color = new Color(1f, 1f, 1f, alpha);
            yield return null;
            // Alpha drops after the yield, so the first frame shows full opacity.
            alpha -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Counts the label down to the real percentage, one step per wait.
    /// </summary>
    private IEnumerator BaseDamageUpdate()
    {
        // Integer percentage of hits left: with baseHP 19 of 20 it is 95, and with 7 it is 35.
        int actualPercentage = (int)(100f * baseHP / fullHP);
        // On the first hit the label steps through 100, 99 and down to 95. Each step waits at
        // least one frame, since WaitForSeconds(.005f) is shorter than a typical frame.
        while (displayHPPercentage >= actualPercentage)
        {
            baseDamageLabel.text = displayHPPercentage.ToString() + "%";
            yield return new WaitForSeconds(.005f);
            displayHPPercentage--;
        }
    }

}
