/*
 * Runs a dropped pickup. Initialise gives it a random outward push that decays while the orb
 * sinks. Once any trigger collider enters it, the orb accelerates toward that collider until it is
 * within 90 units, applies its effect and plays a grow-and-vanish animation. Point orbs flicker
 * and are deactivated so they return to the pool; other kinds are marked doNotPool and destroyed
 * instead. An orb that is never attracted ends when Floating's ten-second count runs out.
 */
using UnityEngine;
using System.Collections;

public class Orb : Poolable {

    private Vector2 speed;
    private bool movingToPlayer;
    private Transform playerTransform;
    private float movingToPlayerSpeed;

    [SerializeField]
    private Collectable collectable;

    /// <summary>
    /// Set once the effect is applied, so a later trigger cannot restart the attraction.
    /// </summary>
    private bool collected;
    
    public void Initialise()
    {
        if (collectable != Collectable.POINT)
        {
            doNotPool = true;
        }
        collected = false;

        // The int overloads of Random.Range give whole degrees from 0 to 359 and magnitudes from
        // 100 to 199, drawn separately for each axis, so the push is not exactly radial.
        float ang = Random.Range(0, 360);
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        float sX = Random.Range(100, 200) * Mathf.Cos(ang * Mathf.Deg2Rad);
        float sY = Random.Range(100, 200) * Mathf.Sin(ang * Mathf.Deg2Rad);
        speed = new Vector2(sX, sY);

        movingToPlayer = false;
        movingToPlayerSpeed = 0;

        // Stopping each coroutine by name before starting it keeps a reused pooled orb from
        // running two copies of it.
        StopCoroutine("BloodSpeed");
        StartCoroutine("BloodSpeed");

        StopCoroutine("Floating");
        StartCoroutine("Floating");

        StopCoroutine("Flicker");
        if (collectable == Collectable.POINT)
        {
            StartCoroutine("Flicker");
        }
    }

    IEnumerator BloodSpeed()
    {
        while (true)
        {
            transform.Translate(speed * Time.deltaTime);
            // Dividing by 1 + 2·dt each frame decays the push roughly like e^-2t; at 60 fps about
            // 14% of it remains after one second.
            speed /= (1.0f + Time.deltaTime * 2);
            yield return null;
        }
    }

    IEnumerator Floating()
    {
        float time = 0;
        while (time < 10f)
        {
            if (!movingToPlayer)
            {
                transform.Translate(0, -300 * Time.deltaTime, 0);
                // While free, the orb sinks 300 units per second, and time advances only in this
                // branch.
                yield return new WaitForFixedUpdate();
            }
            else
            {
                // This loop never exits on its own; it ends when Dying stops Floating by name.
                while (true)
                {
                    movingToPlayerSpeed += Time.deltaTime * 200;
                    Vector2 diff = playerTransform.position - transform.position;

                    if (diff.magnitude < 90)
                    {
                        switch(collectable)
                        {
                            case Collectable.POINT:
                                GameController.Instance.ScorePoint(5, transform.position);
                                GameController.Instance.levelBar.AddExperience(1);
                            break;
                            case Collectable.RAPIDFIRE:
                                SoundManager.Instance.PlaySound("RapidFire", 1.0f);
                                playerTransform.GetComponent<Player>().SetPower(Collectable.RAPIDFIRE);
                            break;
                            case Collectable.SPREADSHOT:
                                SoundManager.Instance.PlaySound("SpreadShot", 1.0f);
                                playerTransform.GetComponent<Player>().SetPower(Collectable.SPREADSHOT);
                            break;
                            case Collectable.HOMING:
                                SoundManager.Instance.PlaySound("HomingMissile", 1.0f);
                                playerTransform.GetComponent<Player>().SetPower(Collectable.HOMING);
                            break;
                            case Collectable.BOMB:
                                GameController.Instance.Bomb();
                            break;
                            case Collectable.SLOW:
                                GameController.Instance.Slow();
                            break;
                        }

                        collected = true;
                        StartCoroutine("Dying");
                    }

                    Vector2 dir = diff.normalized;
                    // The step is not scaled by deltaTime. After 0.5 s of chasing the speed is
                    // 100, so each frame moves the orb 100 units.
                    transform.Translate(dir * movingToPlayerSpeed);
                    yield return null;
                }
            }
            time += Time.deltaTime;
        }

        if (collectable == Collectable.POINT)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    IEnumerator Flicker()
    {
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        bool show = true;

        while (true)
        {
            if (show)
            {
                sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.7f);
            }
            else
            {
                sprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
            show = !show;
            yield return new WaitForSeconds(0.2f);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (movingToPlayer || collected)
        {
            return;
        }

        // Whatever collider enters becomes the target; the two flags let this happen only once.
        playerTransform = other.transform;
        movingToPlayer = true;
    }

    IEnumerator Dying()
    {
        StopCoroutine("Flicker");
        StopCoroutine("Floating");

        tk2dSprite sprite = GetComponent<tk2dSprite>();
        sprite.color = Color.white;

        float factor = 1;
        // Scale grows from 1 to 2 at 15 per second, which takes about 0.07 seconds.
        while (factor < 2.0f)
        {
            transform.localScale = new Vector3(factor * 1.0f, factor * 1.0f, 1.0f);
            yield return null;
            factor += Time.deltaTime * 15;
        }

        // Deactivation hands point orbs back to Pooling through Poolable.OnDisable.
        if (collectable == Collectable.POINT)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
