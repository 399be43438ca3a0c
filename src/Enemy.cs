/*
 * Base for the enemies: Awake caches the sprite and its colour, a subclass's Initialise sets hp
 * and points and starts EnemyLoop, which first waits on FadeIn to set ready. Update kills an enemy
 * that falls below the bottom and reports a base hit; trigger contacts cost hp or kill outright.
 * Dying swells the sprite, raises onDie, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {
	public delegate void Die (Enemy enemy);

	private const float bulletOffset = -100;	// This offset is required since bullet is deactivated when exceeding some fixed bounds ( 2000 )
	protected float hp = 5f;
	protected Color orgColor;
	protected tk2dSprite sprite;

	public bool dead;
	public bool ready;
	public bool isSpawnedFromBig = false;

	public int points;
	
	public event Die onDie;
	
	public virtual void Initialise() {

	}

	protected IEnumerator FadeIn() {
		// Normal spawn: alpha goes 0 to 1 in about a third of a second while (2 - t) * 3 - 2
		// shrinks scale from 4 at t = 0 to 1 at t = 1.
		if (!isSpawnedFromBig) {

			for (float t = 0; t < 1; t += Time.deltaTime * 3) {
				sprite.color = new Color(orgColor.r, orgColor.g, orgColor.b, t);
				transform.localScale = new Vector3((2 - t) * 3 - 2, (2 - t) * 3 - 2, 1);
				yield return null;
			}
		} else  {
			// Spawned from a big enemy: drifts outward with decaying speed until its square falls
			// to 5000, about 70.7 units per second.
			float angle = Random.Range (0, 360);
			float x = Random.Range (100, 200) * Mathf.Cos (angle * Mathf.Deg2Rad);
			float y = Random.Range (100, 200) * Mathf.Sin (angle * Mathf.Deg2Rad);
			Vector2 speed = new Vector2(x, y);
			while (true) {
				transform.Translate(speed * Time.deltaTime);
				speed /= 1 + Time.deltaTime * 2;
				if (speed.sqrMagnitude <= 5000f) break;
				yield return null;
			}
		}
		transform.localRotation = Quaternion.identity;
		transform.localScale = new Vector3(1, 1, 1);
		// Collisions are ignored until this is set.
		ready = true;
	}

	void Awake() {
		// Runs before Initialise, so orgColor holds the sprite's starting colour.
		orgColor = GetComponent<tk2dSprite>().color;
		sprite = GetComponent<tk2dSprite>();
	}
	
	protected virtual IEnumerator EnemyLoop() {
		yield break;
	}

	protected virtual IEnumerator Flash() {
		sprite.color = Color.white;
		yield return new WaitForSeconds (0.05f);
		sprite.color = orgColor;
	}

	private IEnumerator Dying() {
		sprite.color = Color.white;
		// Scale grows from 1 to 2 at 15 per second, about 0.07 seconds.
		for (float t = 1; t < 2; t += Time.deltaTime * 15) {
			this.transform.localScale = new Vector3(t * 1, t * 1, 1);
			yield return null;
		}
		// Listeners hear of the death only after the swell, just before destruction.
		if (onDie != null) {
			onDie(this);
		}
		Destroy (this.gameObject);
	}

	void Update() {
		if (!dead) {
			// Passing the bottom counts as a base hit rather than a kill.
			if (this.transform.position.y < GameController.Instance.GetBottom ()) {
				dead = true;
				SoundManager.Instance.PlaySound("explosion2", .2f);
				Pooling.Instance.CreateBlood(this.transform.position, 60, Color.red);
				StartCoroutine (Dying ());
				
				GameController.Instance.OnBaseHit();
			}
		}
		
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (dead || !ready) return;
		if (other.tag == "Player") {
			return;
		}
		if (other.tag != "Blast") {
			//handle player's bullet
			Bullet bullet = other.GetComponent<Bullet>();
			// A bullet is returned to the pool and costs one hp; any other object without the
			// Blast tag is destroyed and costs two, with this decrement and the one below.
			if (bullet != null) {
				bullet.gameObject.SetActive(false);
			} else {
				Destroy (other.gameObject);
				hp --;
			}
			hp --;
			// A three-hp enemy flashes on the first two bullets and dies on the third.
			if (hp > 0) {
				StartCoroutine (Flash ());
				Pooling.Instance.CreateBlood(other.transform.position, 10, orgColor);
			} else {
				SoundManager.Instance.PlaySound("explosion2", .2f);
				Pooling.Instance.CreateBlood(other.transform.position, 60, orgColor);
				dead = true;
				StartCoroutine (Dying ());
			}
		} else {
			// A Blast kills outright whatever the hp.
			SoundManager.Instance.PlaySound("explosion2", .2f);
			Pooling.Instance.CreateBlood(this.transform.position, 60, Color.red);
			dead = true;
			StartCoroutine (Dying ());
		}
		
	}
	
}
