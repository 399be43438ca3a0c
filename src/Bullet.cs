/*
 * Pooled projectile: Initialise zeroes the speed, so a caller must call SetSpeed afterwards; the
 * loop moves it each frame and deactivates it once y leaves the range -2000 to 2000.
 */
using UnityEngine;
using System.Collections;

public class Bullet : Poolable {
	private Vector2 speed;
	
	public void Initialise (Color color){
		speed = Vector2.zero;
		GetComponent<tk2dSprite>().color = color;
		StartCoroutine (BulletLoop ());
	}

	public void SetSpeed(Vector2 newSpeed) {
		this.speed = newSpeed;

		// After the minus 90 below, the rotation is atan2(-x, y), pointing the sprite's up axis
		// along the velocity; a speed of (0, 100) gives 0 degrees.
		float angle = Mathf.Atan2( -newSpeed.x, newSpeed.y ) * Mathf.Rad2Deg + 90;
		Quaternion q = Quaternion.AngleAxis (angle - 90, Vector3.forward);
		transform.rotation = q;
	}

	public Vector2 GetSpeed() {
		return speed;
	}
	
	private IEnumerator BulletLoop() {
		StartCoroutine (ResetTrail (GetComponent<TrailRenderer>()));
		while (true) {
			transform.Translate (speed * Time.deltaTime);
			float yPos = transform.position.y;
			if (yPos < -2000 || yPos > 2000) {
				this.gameObject.SetActive (false);
				yield break;
			}
			yield return null;
		}
	}
	
	static IEnumerator ResetTrail(TrailRenderer trail) {
		// Zeroing the trail time for one frame drops any trail left from the previous use before
		// the old length is restored.
		float trailTime = trail.time;
		trail.time = 0;
		yield return 0;
		trail.time = trailTime;
	}
}
