/*
 * Drives a three-hit enemy that fades in, speeds up downward over fifty fixed steps, then drops 20
 * units per step for roughly ten seconds before destroying itself.
 */
using UnityEngine;
using System.Collections;

public class BigTriangle : Enemy {
	
	#region implemented abstract members of Enemy
	
	public override void Initialise ()
	{
		hp = 3f;
		points = 18;
		StartCoroutine (EnemyLoop ());
	}
	
	protected override IEnumerator EnemyLoop ()
	{
		yield return StartCoroutine (FadeIn ());
		for (float counter = 0; counter < 50; counter ++) {
			// Step n moves n / 2.5 units, reaching 19.6 on the last, close to the 20 of the next
			// phase.
			this.transform.Translate (new Vector3 (0, -counter / 2.5f));
			
			yield return new WaitForFixedUpdate();
		}
		
		for (float counter = 0f; counter < 10; counter += Time.deltaTime) {
			this.transform.Translate (new Vector3 (0, -20));
			
			yield return new WaitForFixedUpdate();
		}
		Destroy (this.gameObject);
	}
	
	#endregion
}
