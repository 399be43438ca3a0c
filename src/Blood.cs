/*
 * Pooled particle: Initialise picks a random direction and speed, turns the sprite to face it and
 * restarts two coroutines, one moving it with decaying speed and one fading and shrinking it over
 * about a second before deactivating it for reuse.
 */
using UnityEngine;
using System.Collections;

public class Blood : Poolable {
	private Vector2 speed;
	private Color color;

	public void Initialise(Color color) {
		// Integer arguments give a whole-degree angle from 0 to 359.
		float angle = Random.Range (0, 360);
		float x = Random.Range (800, 1500) * Mathf.Cos (angle * Mathf.Deg2Rad);
		float y = Random.Range (800, 1500) * Mathf.Sin (angle * Mathf.Deg2Rad);
		speed = new Vector2(x, y);
		this.color = color;

		// Stopping by name before starting keeps a reused particle from running two copies; the
		// string form is what lets StopCoroutine find them.
		StopCoroutine ("BloodSpeed");
		StartCoroutine ("BloodSpeed");
		StopCoroutine ("BloodFade");
		StartCoroutine ("BloodFade");

		Quaternion q = Quaternion.AngleAxis (angle - 90, Vector3.forward);
		transform.rotation = q;
	}

	private IEnumerator BloodSpeed() {
		while (true) {
			this.transform.Translate(speed * Time.deltaTime);
			// Dividing by 1 + 2·dt each frame decays speed by about 3% per frame at 60 fps.
			speed /= 1 + Time.deltaTime * 2;
			yield return null;
		}
	}

	private IEnumerator BloodFade() {
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		for (float scale = 1; scale > 0; scale -= Time.deltaTime) {
			sprite.color = new Color(color.r, color.g, color.b, scale);
			transform.localScale = new Vector3(scale * 1, scale * 1, 1);
			yield return null;
		}
		this.gameObject.SetActive(false);
	}
}
