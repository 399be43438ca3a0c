/*
 * Drives a three-hit enemy that fades in, then sways left and right around its spawn x while a
 * second coroutine pushes it downward and finally destroys it. EnemyLoop owns the horizontal
 * motion and reads speedY, which Forward writes on each fixed step, so the tilt follows the
 * combined direction of travel.
 */
using UnityEngine;
using System.Collections;

public class BigCrescent : Enemy {

	private float speedX, speedY;
	private float acc;
	private bool movingRight;

	#region implemented abstract members of Enemy

	public override void Initialise ()
	{
		hp = 3f;
		points = 19;
		StartCoroutine (EnemyLoop ());
	}

	protected override IEnumerator EnemyLoop ()
	{
		yield return StartCoroutine (FadeIn ());
		StartCoroutine (Forward ());

		Vector3 targetPosition = this.transform.position;

		float maxSpeed = 800;
		speedX = 600f;
		movingRight = speedX > 0;
		acc = 1800;
		
		while (true) {
			// Acceleration always pulls speedX toward the current direction, so after a direction
			// flip the sway slows, reverses and speeds up again instead of turning instantly,
			// capped at 800 either way.
			speedX += (movingRight ? 1 : -1) * Time.deltaTime * acc;
			if (speedX > maxSpeed) {
				speedX = maxSpeed;
			}
			if (speedX < -maxSpeed) {
				speedX = -maxSpeed;
			}
			this.transform.position = this.transform.position + new Vector3 (speedX * Time.deltaTime, 0);
			// Combined with the minus 90 below, the target angle is -atan2(-speedX, speedY); the
			// Slerp by Time.deltaTime eases the tilt rather than snapping to it.
			float angle = -Mathf.Atan2( -speedX, speedY ) * Mathf.Rad2Deg + 90;
     		Quaternion q = Quaternion.AngleAxis (angle - 90, Vector3.forward);
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, q, Time.deltaTime);

			// Direction flips on crossing the starting x, so the oscillation stays centred on the
			// spawn point.
			if ((movingRight && this.transform.position.x > targetPosition.x) || (!movingRight && this.transform.position.x < targetPosition.x)) {
				movingRight = !movingRight;
			}
			yield return null;
		}
	}

	protected IEnumerator Forward() {
		for (float counter = 0; counter < 50; counter ++) {
			speedY = -counter / 5f;
			this.transform.Translate (new Vector3 (0, speedY));
			
			yield return new WaitForFixedUpdate();
		}
		
		for (float counter = 0f; counter < 10; counter += Time.deltaTime) {
			// Hp-scaled descent: with hp 3 this is -10 + 2 = -8 units per step, and Min keeps at
			// least 1 unit downward.
			speedY = Mathf.Min(-1, -10 + (5 - hp) * 1);
			this.transform.Translate (new Vector3 (0, speedY));
			
			yield return new WaitForFixedUpdate();
		}
		Destroy (this.gameObject);
	}

	#endregion
}
