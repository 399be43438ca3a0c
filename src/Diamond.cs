/*
 * Drives a one-hit enemy that fades in, spins and bounces between the playfield edges while a
 * second coroutine moves it down faster on later waves and destroys it after roughly ten seconds
 * in the steady phase.
 */
using UnityEngine;
using System.Collections;

public class Diamond : Enemy {
	
	private float sizeX;
	
	private float speedX;
	private float acc;
	private bool movingRight;
	private float degree;

	#region implemented abstract members of Enemy

	public override void Initialise ()
	{
		hp = 1f;
		points = 8;
		// Full collider width is the margin kept from each edge when bouncing.
		sizeX = collider2D.bounds.size.x;
		StartCoroutine (EnemyLoop ());
	}

	protected override IEnumerator EnemyLoop ()
	{
		yield return StartCoroutine (FadeIn ());
		StartCoroutine (Forward ());
		speedX = 1300f;
		movingRight = Random.Range(0, 2) == 0;
		acc = 1800;
		
		while (true) {
			if ((movingRight && this.transform.position.x + sizeX > GameController.Instance.GetRight ()) || (!movingRight && this.transform.position.x - sizeX < GameController.Instance.GetLeft ())) {
				movingRight = !movingRight;
			}
			this.transform.position = this.transform.position + new Vector3 ((movingRight ? 1 : -1) * speedX * Time.deltaTime, 0);
			degree += Time.deltaTime * 500;
			this.transform.rotation = Quaternion.Euler (0, 0, degree);
			yield return null;
		}
	}
	
	protected IEnumerator Forward() {
		// Read once per enemy; wave 20 adds 2 units per step.
		float addSpeed = GameController.Instance.getTrueWaveNumber() / 10f;
		for (float counter = 0; counter < 50; counter ++) {
			this.transform.Translate (new Vector3 (0, -counter / 4f - addSpeed));
			
			yield return new WaitForFixedUpdate();
		}
		
		for (float counter = 0f; counter < 10; counter += Time.deltaTime) {
			// With hp 1 this is -15 + 2.5 + 4 = -8.5, then minus addSpeed.
			this.transform.Translate (new Vector3 (0, Mathf.Min(-1, -15 + 2.5f + (5 - hp) * 1) - addSpeed));
			
			yield return new WaitForFixedUpdate();
		}
		Destroy (this.gameObject);
	}

	#endregion
}
