/*
 * Plays a big explosion sound, then moves the object along its up axis at 3000 times the elapsed
 * seconds, covering about 6000 units in two seconds, and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class GameOverBlast : MonoBehaviour {

	// Use this for initialization
	void Start () {

        SoundManager.Instance.PlaySound("explosionBig", 1.0f);
        StartCoroutine("Begin");
	}
	
	IEnumerator Begin()
    {
        float timePassed = 0;
        while (timePassed < 2)
        {
            transform.Translate(new Vector3(0, 3000 * timePassed * Time.deltaTime, 0f));
            yield return null;
            timePassed += Time.deltaTime;
        }

        GameObject.Destroy(this.gameObject);
    }
}
