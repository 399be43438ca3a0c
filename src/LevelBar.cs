/*
 * Tracks experience against three level thresholds and animates a bar sprite's vertical scale to
 * show the fill ratio. AddExperience and ResetLevel change the counters and then restart
 * C_SmoothScale. That coroutine first plays any pending level-up fill, then lights one marker per
 * level, and finally eases the bar to the current ratio.
 */
using UnityEngine;
using System.Collections;

public class LevelBar : MonoBehaviour {

    private int experience;
    private int experienceTotal;

    [SerializeField]
    public int level;

    [SerializeField]
    private tk2dSprite sprite;

    [SerializeField]
    private GameObject[] lvlBars;

    [SerializeField]
    private WaveLabel waveLabel;

    /// <summary>
    /// Experience needed for each level, indexed by level, so the serialized level must be 0, 1 or
    /// 2.
    /// </summary>
    private int[] experienceNeeded = new int[]{10, 20, 30};

    private bool levelUp = false;

    private int experienceTotalDisplay = 0;
    private float curExpDisplay = 0;

    float orgScale;

	// Use this for initialization
	void Start () {

        experienceTotal = experienceNeeded[level];
        experienceTotalDisplay = experienceTotal;

        orgScale = sprite.scale.y;
        StartCoroutine(C_SmoothScale());
	}

    public void AddExperience(int exp)
    {
        experience += exp;

        // A call raises the level at most once, and only when experience strictly exceeds the
        // threshold. For example, 9 + 3 at level 0 gives level 1 with 2 of 20.
        if (experience > experienceTotal && level < experienceNeeded.Length - 1)
        {
            levelUp = true;
            level++;
            experience -= experienceTotal;
            experienceTotal = experienceNeeded[level];

            waveLabel.AppearPower();
        }

        // At the top level, or when one call overshoots the new threshold, experience is clamped
        // to the bar's total.
        if (experience >= experienceTotal)
        {
            experience = experienceTotal;
        }


        StopCoroutine("C_SmoothScale");
        StartCoroutine("C_SmoothScale");
    }

    public void ResetLevel()
    {
        level = 0;
        experienceTotal = experienceNeeded[level];
        experienceTotalDisplay = experienceTotal;
        experience = 0;

        levelUp = false;

        // Assumes lvlBars holds at least four markers.
        for (int i = 0; i < 4; i++)
        {
            lvlBars[i].SetActive(false);
        }

        StopCoroutine("C_SmoothScale");
        StartCoroutine("C_SmoothScale");
    }

    IEnumerator C_SmoothScale()
    {
        float diff = 0;
        while (levelUp)
        {
            // The target is the old total plus the overflow, so the bar first fills to the top;
            // each frame closes one sixth of the remaining gap.
            diff = experienceTotalDisplay + experience - curExpDisplay;
            curExpDisplay += diff / 6;
            
            float prop = curExpDisplay / experienceTotalDisplay;
            if (prop >= 1.0f)
            {
                prop = 1.0f;
                levelUp = false;
                // Once the bar is full, the display switches to the new total and restarts from
                // zero, then eases to the overflow (for example 2 of 20).
                experienceTotalDisplay = experienceTotal;
                curExpDisplay = 0;

                sprite.scale = new Vector3(sprite.scale.x, orgScale, 1.0f);
                yield return new WaitForFixedUpdate();
            }
            
            sprite.scale = new Vector3(sprite.scale.x, prop * orgScale, 1.0f);
            yield return null;
        }

        int i = 0;
        for (i = 0; i < level; i++)
        {
            lvlBars[i].SetActive(true);
        }

        for (; i < 4; i++)
        {
            lvlBars[i].SetActive(false);
        }

        diff = experience - curExpDisplay;
        while (diff > 0.001f || diff < -0.001f)
        {
            curExpDisplay += diff / 6;
            sprite.scale = new Vector3(sprite.scale.x, curExpDisplay / (experienceTotal) * orgScale, 1.0f);
            diff = experience - curExpDisplay;
            yield return null; 
        }

        curExpDisplay = experience;
        sprite.scale = new Vector3(sprite.scale.x, curExpDisplay / (experienceTotal) * orgScale, 1.0f);
    }
}
