/*
 * Drives a one-hit enemy that fades in, sways around its spawn x and is pushed down by a second
 * coroutine that speeds up with the wave number and destroys it after roughly ten seconds in the
 * faster phase.
 */
using UnityEngine;
using System.Collections;

public class Crescent : Enemy {
	
	private float speedX, speedY;
	private float acc;
	private bool movingRight;

	#region implemented abstract members of Enemy
	
	public override void Initialise ()
	{
		hp = 1f;
		points = 7;
		StartCoroutine (EnemyLoop ());
	}
	
	protected override IEnumerator EnemyLoop ()
	{
		yield return StartCoroutine (FadeIn ());
		StartCoroutine (Forward ());
		
		Vector3 targetPosition = this.transform.position;
		
		float maxSpeed = 750;
		speedX = 600f;
		movingRight = speedX > 0;
		acc = 1800;
		
		while (true) {
			// Acceleration pulls speedX toward the current direction, so reversals ease through
			// zero; the cap is 750 either way.
			speedX += (movingRight ? 1 : -1) * Time.deltaTime * acc;
			if (speedX > maxSpeed) {
				speedX = maxSpeed;
			}
			if (speedX < -maxSpeed) {
				speedX = -maxSpeed;
			}
			this.transform.position = this.transform.position + new Vector3 (speedX * Time.deltaTime, 0);
			// With the minus 90 below, the target angle is -atan2(-speedX, speedY), eased in by
			// the Slerp.
			float angle = -Mathf.Atan2( -speedX, speedY ) * Mathf.Rad2Deg + 90;
			Quaternion q = Quaternion.AngleAxis (angle - 90, Vector3.forward);
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, q, Time.deltaTime);
			
			// Flipping on crossing the starting x keeps the sway centred on the spawn point.
			if ((movingRight && this.transform.position.x > targetPosition.x) || (!movingRight && this.transform.position.x < targetPosition.x)) {
				movingRight = !movingRight;
			}
			yield return null;
		}
	}

	protected IEnumerator Forward() {
		// Read once per enemy; wave 20 adds 2 units to every downward step.
		float addSpeed = GameController.Instance.getTrueWaveNumber() / 10f;
		for (float counter = 0; counter < 50; counter ++) {
			speedY = -counter / 3f;
			this.transform.Translate (new Vector3 (0, speedY - addSpeed));
			
			yield return new WaitForFixedUpdate();
		}
		
		for (float counter = 0f; counter < 10; counter += Time.deltaTime) {
			// With hp 1 this is -30 + 3.33 + 4 = -22.67, then minus addSpeed.
			speedY = Mathf.Min(-1, -30 + 10f / 3 + (5 - hp) * 1);
			this.transform.Translate (new Vector3 (0, speedY - addSpeed));
			
			yield return new WaitForFixedUpdate();
		}
		Destroy (this.gameObject);
	}

	#endregion
	
}
