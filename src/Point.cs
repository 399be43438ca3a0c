/*
 * Shows a score number scaled by its value, holds it, fades it out and then deactivates, which
 * returns it to the pool.
 */
using UnityEngine;
using System.Collections;

public class Point : Poolable {

    [SerializeField]
    private tk2dTextMesh text;

    public void Initialise(int point)
    {
        text.text = point.ToString();
        // Scale is the value divided by 8, so 5 points gives 0.625.
        text.transform.localScale = new Vector3(point / 8.0f, point / 8.0f, 1.0f);
        text.color = new Color(1.0f, 1.0f, 1.0f, 0.8f);

        StopCoroutine("Appear");
        StartCoroutine("Appear");
    }

    IEnumerator Appear()
    {
        yield return new WaitForSeconds(0.3f);

        float curA = text.color.a;
        while (curA > 0)
        {
            text.color = new Color(1, 1, 1, curA);
            yield return null;

            // Starting from alpha 0.8 and falling at 2 per second, the fade takes 0.4 s.
            curA -= Time.deltaTime * 2;
        }

        this.gameObject.SetActive(false);
    }
}
