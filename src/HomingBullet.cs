/*
 * Drives a missile in two phases once Initialise is called: first a short sidestep whose sign
 * comes from the flag, then an accelerating flight that steers toward a random enemy until the
 * missile passes y 1500 and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class HomingBullet : MonoBehaviour {

    private Enemy targetEnemy;
    private bool right;

    public void Initialise(bool right)
    {
        this.right = right;
        StartCoroutine(BulletLoop());
    }

    IEnumerator BulletLoop()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, 90));
        // The sidestep starts at 30 units per frame and drops by 200 per second, so it lasts about
        // 0.15 seconds.
        float sideStep = 30;
        while (sideStep > 0)
        {
            transform.Translate(new Vector3(sideStep * (right ? 1 : -1), Time.deltaTime * 400, 0));
            yield return null;
            sideStep -= Time.deltaTime * 200;
        }

        float speed = 0;
        while (transform.position.y < 1500)
        {
			Vector3 targetPosition = Vector3.zero;
            speed = Mathf.Min(1500, speed + Time.deltaTime * 1200);

			if (targetEnemy != null) 
			{
				targetPosition = targetEnemy.transform.position;
				Vector2 dir = (targetPosition - transform.position).normalized;
				float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				// Clamping the heading to 45–135 degrees keeps it within 45 degrees of straight
				// up, so the missile never turns back toward a target below it.
				if (angle > 135) {
					angle = 135;
				}
				if (angle < 45) {
					angle = 45;
				}

				Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
				transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 10);
			} else {
				targetEnemy = GameController.Instance.GetRandomEnemy();
			}

			transform.Translate(Vector3.right * speed * Time.deltaTime);

            yield return null;
        }

        GameObject.Destroy(this.gameObject);
    }

}
