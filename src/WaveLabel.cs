/*
 * Shows a "Wave N" or "Power Up!" banner on two text meshes. Each banner pops by scaling, holds
 * for 1.5 s, then fades out in C_Hide. showingWave stops a power banner from starting while a wave
 * banner is popping. AppearWave stops any power banner or fade that is still running before it
 * starts.
 */
using UnityEngine;
using System.Collections;

public class WaveLabel : MonoBehaviour {

    [SerializeField]
    private tk2dTextMesh waveLabel;

    [SerializeField]
    private tk2dTextMesh waveNumLabel;

    private bool showingWave = false;

    /// <summary>
    /// The labels start hidden. C_Hide only fades their alpha, so after the first banner they stay
    /// active but transparent.
    /// </summary>
    void Start()
    {
        waveLabel.gameObject.SetActive(false);
        waveNumLabel.gameObject.SetActive(false);
    }

	public void AppearPower()
    {
        if (!showingWave)
        {
            StopCoroutine("C_Hide");
            StartCoroutine("C_AppearPower");
        }
    }

    /// <summary>
    /// C_AppearPower and C_Hide were started by name, which is what lets them be stopped by name
    /// here.
    /// </summary>
    public void AppearWave(int waveNum)
    {
        //incase someone spawned a power object and you still got the coroutine going on/
        StopCoroutine("C_AppearPower");
        StopCoroutine("C_Hide");
        // C_AppearWave is started from an IEnumerator rather than a name, so the name-based
        // StopCoroutine calls in this class do not stop it.
        StartCoroutine(C_AppearWave(waveNum));
    }

    IEnumerator C_AppearWave(int waveNum)
    {
        showingWave = true;

        waveLabel.gameObject.SetActive(true);
        waveNumLabel.gameObject.SetActive(true);

        waveLabel.text = "Wave";
        waveNumLabel.text = waveNum.ToString();
        waveLabel.color = new Color(1, 1, 1, 1);
        waveNumLabel.color = new Color(1, 1, 1, 1);
        transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

        // Speed never goes above 8 here, so actualSpeed equals speed. Starting at 0.9, the scale
        // goes 0.98, 1.04, 1.08, 1.10, 1.10, 1.08, 1.04, 0.98. The loop stops at that point
        // because speed is negative and the scale is below 1.
        float speed = 10;

        while (true)
        {
            speed -= 2;
            float actualSpeed = Mathf.Min(13, speed);

            transform.localScale = transform.localScale + new Vector3(speed * 0.01f, speed * 0.01f, 0);

            if (actualSpeed < 0 && transform.localScale.x < 1)
            {
                break;
            }
            yield return new WaitForSeconds(0.001f);
        }

        transform.localScale = new Vector3(1, 1, 1);

        yield return new WaitForSeconds(1.5f);

        StartCoroutine("C_Hide");

        // Cleared right after the fade starts, so a power-up banner may begin and stop the wave
        // fade.
        showingWave = false;
    }

    IEnumerator C_AppearPower()
    {
        waveLabel.gameObject.SetActive(true);
        waveNumLabel.gameObject.SetActive(true);

        waveLabel.text = "Power";
        waveNumLabel.text = "Up!";
        waveLabel.color = new Color(1, 1, 1, 0.5f);
        waveNumLabel.color = new Color(1, 1, 1, 0.5f);

        transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

        // Same pop as the wave banner, but at half alpha. This also means C_Hide fades it from
        // 0.5.
        float speed = 10;

        while (true)
        {
            speed -= 2;
            float actualSpeed = Mathf.Min(13, speed);
            transform.localScale = transform.localScale + new Vector3(speed * 0.01f , speed * 0.01f , 0);

            if (actualSpeed < 0 && transform.localScale.x < 1)
            {
                break;
            }
            yield return new WaitForSeconds(0.001f);
        }

        transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(1.5f);

        StartCoroutine("C_Hide");
    }

    /// <summary>
    /// Fades from the current alpha of waveLabel at 2 per second. That takes about 0.5 s for a wave
    /// banner at alpha 1 and 0.25 s for a power banner at alpha 0.5. It finishes at exactly 0.
    /// </summary>
    IEnumerator C_Hide()
    {
        float a = waveLabel.color.a;
        while (a > 0.0f)
        {
            waveLabel.color = new Color(1, 1, 1, a);
            waveNumLabel.color = new Color(1, 1, 1, a);
            yield return null;
            a -= Time.deltaTime * 2;
        }
        waveLabel.color = new Color(1, 1, 1, 0);
        waveNumLabel.color = new Color(1, 1, 1, 0);
    }
}
