/*
 * Controls the ship. StartMoving places it, starts pointer following and starts a fade-in that
 * keeps it invulnerable for about two seconds. While the button is held, C_Shoot fires the active
 * weapon. SetPower picks one weapon and gives it ammo, and each powered shot spends one until the
 * ship falls back to the basic gun. A lethal trigger sets dead and runs C_Dying, which clears the
 * power, plays a short grow, raises onDie and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {

    /// <summary>
    /// The ship settles this many units above the pointer.
    /// </summary>
    private const float fingerTopOffset = 80;
    /// <summary>
    /// Bullets spawn this far above the ship's centre.
    /// </summary>
    private const float bulletOffset = 100;

    [SerializeField]
    private GameObject homingBullet;

    [SerializeField]
    private tk2dTextMesh ammoCount;

    public bool ready;
    public bool dead;
    public delegate void Die(Player player);
    public event Die onDie;

    private int powerLeft = 0;
    private bool rapidFire;
    private bool spreadShot;
    private bool homingShot;

    /// <summary>
    /// Straight homing shots left before the next missile pair.
    /// </summary>
    private int homingLeft;
    /// <summary>
    /// Flips on each spread shot, so the angled pair fires on every other shot.
    /// </summary>
    private bool lv2_sideWay;

    public void StartMoving()
    {
        transform.position = new Vector3(0, -700, 0);

        StartCoroutine("C_PlayerLoop");
        StartCoroutine("C_FadeIn");
    }

    public void StopRespawn()
    {
        StopCoroutine("C_Dying");
    }

    public void EndGame()
    {
        // C_Shoot was started without a name, so this call leaves it running; deactivating the
        // object then ends it along with the other coroutines.
        StopCoroutine("C_PlayerLoop");
        this.gameObject.SetActive(false);
    }

    IEnumerator C_PlayerLoop()
    {
        StartCoroutine(C_Shoot());

        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                Vector2 mousePosInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Each frame the ship moves a third of the gap to a point 80 units above the
                // pointer. For example, with the pointer at (0,0) and the ship at (0,-300), the
                // step is about 127 units up; the step is per frame, not per second.
                transform.Translate((new Vector3(mousePosInWorld.x, mousePosInWorld.y, 0) - (transform.position - new Vector3(0, fingerTopOffset, 0))) / 3.0f);
            }
            yield return null;
        }
    }

    public void SetPower(Collectable type)
    {
        // Any other Collectable value leaves the weapon and ammo unchanged but still refreshes the
        // text and resets homingLeft.
        switch(type)
        {
            case Collectable.RAPIDFIRE:
                rapidFire = true;
                spreadShot = false;
                homingShot = false;
                powerLeft = 100;
            break;

            case Collectable.SPREADSHOT:
                rapidFire = false;
                spreadShot = true;
                homingShot = false;
                powerLeft = 70;
            break;

            case Collectable.HOMING:
                rapidFire = false;
                spreadShot = false;
                homingShot = true;
                powerLeft = 100;
            break;
        }

        ammoCount.text = powerLeft.ToString();
        // Resetting to 0 makes the first homing shot fire a missile pair at once.
        homingLeft = 0;
    }
    

    IEnumerator C_Shoot()
    {
        while (true)
        {
            if (Input.GetMouseButton(0))
            {
                // Each branch waits for its interval, then fires only if the button is still held.
                // The extra frame yielded below makes every period slightly longer than its wait.
                if (rapidFire)
                {
                    yield return new WaitForSeconds(0.04f);

                    if (Input.GetMouseButton(0))
                        RapidFire();
                }
                else if (spreadShot)
                {
                    yield return new WaitForSeconds(0.06f);

                    if (Input.GetMouseButton(0))
                        SpreadShot();
                }
                else if (homingShot)
                {
                    yield return new WaitForSeconds(0.06f);

                    if (Input.GetMouseButton(0))
                        ShootHoming();
                }
                else 
                {
                    yield return new WaitForSeconds(0.08f);

                    if (Input.GetMouseButton(0))
                        ShootBasic();
                }
            }
            yield return null;
        }
    }

    private void UpdatePowerLeft()
    {
        powerLeft--;

        // Basic shots never call this, so they are unlimited; reaching zero returns the ship to
        // the basic gun and blanks the counter.
        if (powerLeft <= 0)
        {
            rapidFire = false;
            spreadShot = false;
            homingShot = false;

            ammoCount.text = string.Empty;
        }
        else
        {
            ammoCount.text = powerLeft.ToString();
        }
    }

    public void ShootHoming()
    {
        SoundManager.Instance.PlaySound("shoot2", 0.3f);

        Bullet b = Pooling.Instance.CreateBullet((Vector2)transform.position + new Vector2(0, bulletOffset));
        b.Initialise(new Color(63.0f / 255, 1.0f, 47.0f / 255));

        b.GetComponent<TrailRenderer>().material = GameController.Instance.greenTrail;
        b.SetSpeed(new Vector2(0, 2000));

        // After a pair fires homingLeft is 5, so pairs come on shots 1, 6, 11 and so on of a
        // power-up.
        homingLeft--;
        if (homingLeft <= 0)
        {
            SoundManager.Instance.PlaySound("shootHoming", 0.8f);
            GameObject bullet = (GameObject)GameObject.Instantiate(homingBullet, transform.position, Quaternion.identity);
            // Passing true and false sends the two missiles on opposite sidesteps.
            bullet.GetComponent<HomingBullet>().Initialise(true);

            bullet = (GameObject)GameObject.Instantiate(homingBullet, transform.position, Quaternion.identity);
            bullet.GetComponent<HomingBullet>().Initialise(false);

            homingLeft = 5;
        }

        UpdatePowerLeft();
    }

    public void ShootBasic()
    {
        SoundManager.Instance.PlaySound("shoot2", 0.3f);

        Bullet b = Pooling.Instance.CreateBullet((Vector2)transform.position + new Vector2(0, bulletOffset));
        b.Initialise(new Color(1.0f, 1.0f, 1.0f));

        b.GetComponent<TrailRenderer>().material = GameController.Instance.whiteTrail;
        b.SetSpeed(new Vector2(0, 2000));
    }

    public void RapidFire()
    {
        // 2 Guns Side by Side
        SoundManager.Instance.PlaySound("shootRapidFire", 0.3f);

        // i takes -1 and then 1, giving two bullets 20 units to either side.
        for (int i = -1; i <= 2; i += 2)
        {
            Bullet b = Pooling.Instance.CreateBullet((Vector2)transform.position + new Vector2(20 * i, bulletOffset));
            b.Initialise(new Color(0.0f, 1.0f, 1.0f));

            b.GetComponent<TrailRenderer>().material = GameController.Instance.cyanTrail;
            b.SetSpeed(new Vector2(0, 2500));
        }

        UpdatePowerLeft();
    }

    public void SpreadShot()
    {
        SoundManager.Instance.PlaySound("shootSpreadShot", 0.3f);

        for (int i = -1; i <= 2; i += 2)
        {
            Bullet b = Pooling.Instance.CreateBullet((Vector2)transform.position + new Vector2(20 * i, bulletOffset));
            b.Initialise(new Color(1.0f, 185.0f / 255.0f, 0.0f));
            b.SetSpeed(new Vector2(0, 2500));   

            b.GetComponent<TrailRenderer>().material = GameController.Instance.orangeTrail;
        }

        // Every other call also fires two bullets at ±40 with a sideways speed of ±900.
        if (lv2_sideWay)
        {
            for (int i = -1; i <= 2; i += 2)
            {
                Bullet b = Pooling.Instance.CreateBullet((Vector2)transform.position + new Vector2(40 * i, bulletOffset));
                b.Initialise(new Color(1.0f, 185.0f / 255.0f, 0.0f));
                b.SetSpeed(new Vector2(900 * i, 2500));

                b.GetComponent<TrailRenderer>().material = GameController.Instance.orangeTrail;
            }

            lv2_sideWay = false;
        }
        else
        {
            lv2_sideWay = true;
        }

        UpdatePowerLeft();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // No hits register during the fade-in or after death.
        if (dead || !ready)
            return;

        if (other.tag == "Blast")
        {
            // Only a Blast that carries GameOverBlast kills the ship; other Blast colliders are
            // ignored.
            if (other.GetComponent<GameOverBlast>() != null)
            {
                Pooling.Instance.CreateBlood(transform.position, 100, Color.red);
            }
            else
            {
                return;
            }
        }
        else if (other.tag == "Orb")
        {
            return;
        }
        else
        {
            // Any collider that is neither Blast nor Orb must carry an Enemy, and an enemy whose
            // ready flag is false cannot kill.
            Enemy enemy = other.GetComponent<Enemy>();
            if (!enemy.ready)
                return;

            Pooling.Instance.CreateBlood(other.transform.position, 100, Color.white);
        }

        dead = true;
        StartCoroutine("C_Dying");
    }

    IEnumerator C_FadeIn()
    {
        ready = false;

        tk2dSprite sprite = GetComponent<tk2dSprite>();
        float factor = 0;
        while (factor < 1.0f) 
        {
            sprite.color = new Color(1.0f, 1.0f, 1.0f, factor);
            // Scale is (2−f)·8−7, which gives 9 at f=0, 5 at f=0.5 and 1 at f=1, so the ship
            // shrinks in over about a second while its alpha rises.
            transform.localScale = new Vector3((2f - factor) * 8 - 7, (2 - factor) * 8 - 7, 1.0f);

            yield return null;
            factor += Time.deltaTime;
        }

        transform.localRotation = Quaternion.identity;
        transform.localScale = new Vector3(1, 1, 1);

        dead = false;
        bool show = true;
        // Ten 0.1 s steps alternate between opaque and invisible for one second, and ready stays
        // false until they finish.
        for (int i = 0; i < 10; i++)
        {
            if (show)
            {
                sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
            else
            {
                sprite.color = new Color(1.0f, 1.0f, 1.0f, 0f);
            }

            show = !show;
            yield return new WaitForSeconds(0.1f);
        }

        sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        ready = true;
    }

    IEnumerator C_Dying()
    {
        // Setting zero and then calling UpdatePowerLeft drives powerLeft to -1, which clears every
        // power flag and the counter.
        powerLeft = 0;
        UpdatePowerLeft();

        tk2dSprite sprite = GetComponent<tk2dSprite>();
        sprite.color = Color.white;

        float factor = 1;
        while (factor < 2.0f)
        {
            transform.localScale = new Vector3(factor * 1.0f, factor * 1.0f, 1.0f);
            yield return null;
            factor += Time.deltaTime * 15;
        }

        // StopRespawn stops this coroutine by name, so calling it before the grow ends skips onDie
        // and the deactivation.
        if (onDie != null)
        {
            onDie(this);
        }

        this.gameObject.SetActive(false);
    }

}
