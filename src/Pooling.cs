/*
 * Pre-creates blood, bullet, orb and point objects. Each kind has a stack of idle objects and a
 * queue of active ones in creation order. The Create methods take an idle object or, when none is
 * left, reuse the oldest active one; orbs are the exception and are newly instantiated instead.
 * Objects come back through Retrieve when their Poolable.OnDisable runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Pooling : MonoBehaviour {

    private const int maxBloodParticles = 100;
    private const int maxBullets = 100;
    private const int maxOrbs = 20;
    private const int maxPoints = 20;

    /// <summary>
    /// Set in Awake, and callers reach the pool only through this property, so they must not use it
    /// before that Awake runs.
    /// </summary>
    private static Pooling instance;
    public static Pooling Instance { get { return instance; } }

    [SerializeField]
    private GameObject bloodParticles;
    [SerializeField]
    private GameObject bulletPrefab;
    [SerializeField]
    private GameObject orbPrefab;
    [SerializeField]
    private GameObject pointPrefab;

    private Stack<GameObject> unusedBloods;
    private Queue<GameObject> usedBloods;

    private Stack<GameObject> unusedBullets;
    private Queue<GameObject> usedBullets;

    private Stack<GameObject> unusedOrbs;
    private Queue<GameObject> usedOrbs;

    private Stack<GameObject> unusedPoints;
    private Queue<GameObject> usedPoints;

    void Awake()
    {
        // instance is set first because the SetActive(false) calls below run OnDisable on scripts
        // derived from Poolable. That handler calls Pooling.Instance.Retrieve, which pushes each
        // new object onto its idle stack.
        instance = this;

        unusedBloods = new Stack<GameObject>(maxBloodParticles);
        usedBloods = new Queue<GameObject>(maxBloodParticles);
        for (int i = 0; i < maxBloodParticles; i++)
        {
            GameObject g = (GameObject)GameObject.Instantiate(bloodParticles);
            g.SetActive(false);
        }

        unusedBullets = new Stack<GameObject>(maxBullets);
        usedBullets = new Queue<GameObject>(maxBullets);
        for (int i = 0; i < maxBullets; i++)
        {
            GameObject g = (GameObject)GameObject.Instantiate(bulletPrefab);
            g.SetActive(false);
        }

        unusedOrbs = new Stack<GameObject>(maxOrbs);
        usedOrbs = new Queue<GameObject>(maxOrbs);
        for (int i = 0; i < maxOrbs; i++)
        {
            GameObject g = (GameObject)GameObject.Instantiate(orbPrefab);
            g.SetActive(false);
        }

        unusedPoints = new Stack<GameObject>(maxPoints);
        usedPoints = new Queue<GameObject>(maxPoints);
        for (int i = 0; i < maxPoints; i++)
        {
            GameObject g = (GameObject)GameObject.Instantiate(pointPrefab);
            g.SetActive(false);
        }
    }

    public void CreateBlood(Vector2 pos, int amt, Color color)
    {
        SoundManager.Instance.PlayBloodSound();
        for (int i = 0; i < amt; i++)
        {
            CreateOneBlood(pos, color);
        }
    }

    /// <summary>
    /// Pops an idle particle first. With none idle it dequeues the oldest active particle and
    /// reuses it, so a burst of 100 can recycle every one of them.
    /// </summary>
    void CreateOneBlood(Vector2 pos, Color color)
    {
        GameObject bp = null;

        if (unusedBloods.Count > 0)
        {
            bp = unusedBloods.Pop();
        }
        else
        {
            bp = usedBloods.Dequeue();
        }
        usedBloods.Enqueue(bp);

        bp.transform.position = pos;
        // SetActive(true) does nothing on an object that is already active, so a recycled object
        // just jumps to pos and is reinitialised.
        bp.SetActive(true);

        bp.GetComponent<Blood>().Initialise(color);
    }

    public Bullet CreateBullet(Vector2 pos)
    {
        GameObject bullet = null;

        if (unusedBullets.Count > 0)
        {
            bullet = unusedBullets.Pop();
        }
        else
        {
            bullet = usedBullets.Dequeue();
        }
        usedBullets.Enqueue(bullet);

        bullet.transform.position = pos;
        bullet.SetActive(true);

        return bullet.GetComponent<Bullet>();
    }

    public Orb CreateOrb(Vector2 pos)
    {
        GameObject orb = null;

        if (unusedOrbs.Count > 0)
        {
            orb = unusedOrbs.Pop();
        }
        else
        {
            // Active orbs are never recycled; an empty stack means a new instance.
            orb = (GameObject)GameObject.Instantiate(orbPrefab);
        }
        usedOrbs.Enqueue(orb);

        orb.transform.position = pos;
        orb.SetActive(true);

        return orb.GetComponent<Orb>();
    }

    public Point CreatePoint(Vector2 pos)
    {
        GameObject point = null;

        if (unusedPoints.Count > 0)
        {
            point = unusedPoints.Pop();
        }
        else
        {
            point = usedPoints.Dequeue();
        }
        usedPoints.Enqueue(point);

        point.transform.position = pos;
        point.SetActive(true);

        return point.GetComponent<Point>();
    }

    /// <summary>
    /// Pushes the object back onto its idle stack and rebuilds the active queue without it, keeping
    /// the other objects in order; each return costs one pass over the queue.
    /// </summary>
    public void Retrieve(Poolable obj)
    {
        // Checked by concrete type, so any other Poolable is ignored.
        if (obj is Bullet)
        {
            unusedBullets.Push(obj.gameObject);
            usedBullets = new Queue<GameObject>(usedBullets.Where(g => g != obj.gameObject));
        }
        else if (obj is Blood)
        {
            unusedBloods.Push(obj.gameObject);
            usedBloods = new Queue<GameObject>(usedBloods.Where(g => g != obj.gameObject));
        }
        else if (obj is Orb)
        {
            unusedOrbs.Push(obj.gameObject);
            usedOrbs = new Queue<GameObject>(usedOrbs.Where(g => g != obj.gameObject));
        }
        else if (obj is Point)
        {
            unusedPoints.Push(obj.gameObject);
            usedPoints = new Queue<GameObject>(usedPoints.Where(g => g != obj.gameObject));
        }
    }
}
