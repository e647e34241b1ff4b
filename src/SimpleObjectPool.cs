/*
 * Reuses copies of a prefab through a stack of inactive instances. GetObject pops one, or
 * instantiates the prefab and tags it with a PooledObject pointing to this pool, then unparents
 * and activates it. ReturnObject parents the instance under the pool, deactivates it and pushes it
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleObjectPool : MonoBehaviour
{
    public GameObject prefab;
    private Stack<GameObject> inactiveInstances = new Stack<GameObject>();

    public GameObject GetObject()
    {
        GameObject spawnedGameObject;
        if (inactiveInstances.Count > 0)
        {
            spawnedGameObject = inactiveInstances.Pop();
        }
        else
        {
            spawnedGameObject = GameObject.Instantiate(prefab);

            // The tag is added only on creation, so popped instances keep the tag they already
            // have.
            PooledObject pooledObject = spawnedGameObject.AddComponent<PooledObject>();
            pooledObject.pool = this;
        }
        spawnedGameObject.transform.SetParent(null);
        spawnedGameObject.SetActive(true);
        return spawnedGameObject;
    }
    public void ReturnObject(GameObject toReturn)
    {
        PooledObject pooledObject = toReturn.GetComponent<PooledObject>();

        // An object that has no tag, or that belongs to another pool, is destroyed rather than
        // stored.
        if (pooledObject != null && pooledObject.pool == this)
        {
            toReturn.transform.SetParent(transform);
            toReturn.SetActive(false);
            inactiveInstances.Push(toReturn);
        }
        else
        {
            Debug.LogWarning (toReturn.name + " was returned to a pool it wasn't spawned from! Destroying.");
        Destroy(toReturn);
        }
    }
}
