/*
 * Records the SimpleObjectPool that spawned an object, so the object's return can be checked
 * against it.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
    public SimpleObjectPool pool;
}
