/*
 * Deactivating the object returns it to Pooling unless a subclass sets doNotPool.
 */
using UnityEngine;

public class Poolable : MonoBehaviour {

    protected bool doNotPool = false;

    void OnDisable()
    {
        if (!doNotPool)
        {
            Pooling.Instance.Retrieve(this);
        }
    }
}
