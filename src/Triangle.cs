/*
 * An enemy with 1 hp worth 10 points. It fades in, falls faster with each fixed step, then falls
 * at a steady speed and is destroyed.
 */
using UnityEngine;
using System.Collections;


public class Triangle : Enemy {

	public override void Initialise () 
	{
		hp = 1;
		points = 10;

		//move down...
		StartCoroutine(EnemyLoop());
	}


    protected override IEnumerator EnemyLoop()
    {

        yield return StartCoroutine(FadeIn());


        // Float division, so wave 25 adds 2.5 units to every step.
        float addSpeed = ((float)GameController.Instance.getTrueWaveNumber() / 10);

        // Step i moves i / 2.5 + addSpeed. Step 49 moves 19.6 + addSpeed, which is close to the
        // constant 20 of the next phase.
        for (float i = 0; i < 50; i++)
        {
            transform.Translate(new Vector3(0, -(i / 2.5f) - addSpeed, 0));
            yield return new WaitForFixedUpdate();
        }

        for (float i = 0; i < 10; i += Time.deltaTime)
        {
            transform.Translate(new Vector3(0, -20 - addSpeed, 0));
            yield return new WaitForFixedUpdate();

        }

        Destroy(this.gameObject); //Let it go offscreen
    }
}
