/*
 * Drives a five-hit enemy that fades in and then moves down 4 units per fixed step with no end of
 * its own, so it leaves play only through Enemy's bottom check or by being killed.
 */
using UnityEngine;
using System.Collections;

public class BigRectangle : Enemy {

	private float degree;

	#region implemented abstract members of Enemy

	public override void Initialise ()
	{
		hp = 5f;
		points = 23;
		StartCoroutine (EnemyLoop ());
	}

	protected override IEnumerator EnemyLoop ()
	{
		yield return StartCoroutine (FadeIn ());
		while (true) {
			// The inner loop ends after roughly ten seconds and the outer loop simply starts it
			// again.
			for (float counter = 0f; counter < 10; counter += Time.deltaTime) {
				this.transform.Translate (new Vector3 (0, -4));
				
				yield return new WaitForFixedUpdate();
			}
			
			yield return null;
		}
	}

	protected override IEnumerator Flash ()
	{
		sprite.color = Color.white;
		yield return new WaitForSeconds (0.05f);
		sprite.color = orgColor;
	}

	#endregion
}
