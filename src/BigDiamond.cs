/*
 * Drives a three-hit enemy that fades in, then spins while sliding side to side between the
 * playfield edges as a second coroutine moves it down and destroys it after about ten seconds of
 * the slower phase.
 */
using UnityEngine;
using System.Collections;

public class BigDiamond : Enemy {

	private float sizeX;
	private float speedX;
	private float acc;
	private bool movingRight;
	private float degree;

	#region implemented abstract members of Enemy

	public override void Initialise ()
	{
		hp = 3f;
		points = 20;
		// Full collider width, captured once, is the margin kept from each edge.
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
			// Direction flips before moving, using the edge values GameController reports.
			if ((movingRight && this.transform.position.x + sizeX > GameController.Instance.GetRight ()) || (!movingRight && this.transform.position.x - sizeX < GameController.Instance.GetLeft ())) {
				movingRight = !movingRight;
			}
			this.transform.position = this.transform.position + new Vector3 ((movingRight ? 1 : -1) * speedX * Time.deltaTime, 0);
			// Spins at 500 degrees per second whatever the direction.
			degree += Time.deltaTime * 500;
			this.transform.rotation = Quaternion.Euler (0, 0, degree);
			yield return null;
		}
	}

	protected IEnumerator Forward() {
		for (float counter = 0; counter < 50; counter ++) {
			this.transform.Translate (new Vector3 (0, -counter / 5f));
			
			yield return new WaitForFixedUpdate();
		}
		
		for (float counter = 0f; counter < 10; counter += Time.deltaTime) {
			// With hp 3 the step is -10 + 2 = -8 units; Min keeps at least 1 unit downward.
			this.transform.Translate (new Vector3 (0, Mathf.Min(-1, -10 + (5 - hp) * 1)));
			
			yield return new WaitForFixedUpdate();
		}
		Destroy (this.gameObject);
	}

	#endregion
}
