/*
 * An enemy worth 12 points with 1 hp. It fades in, then spins while chasing the player, or heads
 * to y -1200 once the player is dead.
 */
using UnityEngine;
using System.Collections;

public class Rectangle : Enemy {

    public override void Initialise()
    {
        this.hp = 1.0f;
        this.points = 12;
        StartCoroutine(EnemyLoop());
    }

    protected override IEnumerator EnemyLoop()
    {
        yield return StartCoroutine(FadeIn());

        float degree = 0;
        float speed = 0;

        while (true)
        {
            float addSpeed = GameController.Instance.getTrueWaveNumber() / 10f;
            Vector3 targetPosition = Vector3.zero;
            if (GameController.Instance.IsPlayerDead())
            {
                targetPosition = new Vector3(transform.position.x, -1200, 0);
            }
            else
            {
                targetPosition = GameController.Instance.GetPlayerPosition();
            }

            Vector2 dir = (targetPosition - transform.position).normalized;

            // Speed ramps by 1000 per second up to a cap of 1000, and the wave bonus of wave/10 is
            // added after the cap, giving for example 1002 on wave 20.
            speed = Mathf.Min(1000, speed + Time.deltaTime * 1000) + addSpeed;
            transform.Translate(dir * speed * Time.deltaTime);
            degree -= Time.deltaTime * 1000;
            transform.rotation = Quaternion.Euler(0, 0, degree);
            yield return null;
        }
    }
}
