/*
 * Grows its object from scale 0.5 toward 10 at 10 units per second, about 0.95 seconds, then
 * destroys it.
 */
using UnityEngine;
using System.Collections;

public class BombBlast : MonoBehaviour {

	void Start() {
		StartCoroutine("Begin");
	}

	IEnumerator Begin() {
		for (float scale = 0.5f; scale < 10; scale += Time.deltaTime * 10) {
			this.transform.localScale = new Vector3(scale, scale, 1);
			yield return null;
		}
		Destroy(this.gameObject);
	}
}
