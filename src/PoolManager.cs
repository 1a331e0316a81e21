/*
 * Recycles terrain GameObjects by kind. PoolObject deactivates an object and pushes it onto the
 * list for its PoolableObjectId. GetPoolableObject pops the most recently pooled object of that
 * kind, or instantiates the kind's prefab under WorldManager's terrain container when the list is
 * empty. Prefabs are read from WorldManager.Instance, which must exist when the pool is built or
 * reset. Small carrots need extra restoring before reuse, so their controller is cached when they
 * are pooled and used again when they are handed out.
 */
using System.Collections.Generic;
using UnityEngine;

class PoolManager
{
    /// <summary>
    /// The constructor sets this, so the most recently built pool is the one reached through it.
    /// </summary>
    public static PoolManager instance;

    /// <summary>
    /// poolDictionary refers to these same lists, so clearing one empties the pool that lookups
    /// see.
    /// </summary>
    List<GameObject> platformPool;
    List<GameObject> bushPool;
    List<GameObject> grass1Pool;
    List<GameObject> grass2Pool;
    List<GameObject> smallDirtPatchPool;
    List<GameObject> bigDirtPatchPool;
    List<GameObject> smallCarrotPool;
    List<GameObject> propPool;

    /// <summary>
    /// Only the eight ids mapped in the constructor work here; any other id throws
    /// KeyNotFoundException on lookup.
    /// </summary>
    Dictionary<PoolableObjectId, List<GameObject>> poolDictionary;
    Dictionary<PoolableObjectId, GameObject> prefabDictionary;
    /// <summary>
    /// Maps each pooled small carrot to its SmallCarrotController, which sits two levels down its
    /// hierarchy.
    /// </summary>
    Dictionary<GameObject, MonoBehaviour> cachedComponents;

    public PoolManager ()
    {
        instance = this;

        platformPool = new List<GameObject> ();
        bushPool = new List<GameObject> ();
        grass1Pool = new List<GameObject> ();
        grass2Pool = new List<GameObject> ();
        smallDirtPatchPool = new List<GameObject> ();
        bigDirtPatchPool = new List<GameObject> ();
        smallCarrotPool = new List<GameObject> ();
        propPool = new List<GameObject> ();

        poolDictionary = new Dictionary<PoolableObjectId, List<GameObject>> ();
        poolDictionary [PoolableObjectId.Platform] = platformPool;
        poolDictionary [PoolableObjectId.Bush] = bushPool;
        poolDictionary [PoolableObjectId.Grass1] = grass1Pool;
        poolDictionary [PoolableObjectId.Grass2] = grass2Pool;
        poolDictionary [PoolableObjectId.SmallDirtPatch] = smallDirtPatchPool;
        poolDictionary [PoolableObjectId.BigDirtPatch] = bigDirtPatchPool;
        poolDictionary [PoolableObjectId.SmallCarrot] = smallCarrotPool;
        poolDictionary [PoolableObjectId.Prop] = propPool;

        prefabDictionary = new Dictionary<PoolableObjectId, GameObject> ();
        cachedComponents = new Dictionary<GameObject, MonoBehaviour> ();

        Reset ();
    }

    /// <summary>
    /// Drops pooled objects from the lists without destroying them, forgets the cached controllers
    /// and re-reads every prefab from WorldManager.
    /// </summary>
    public void Reset ()
    {
        platformPool.Clear ();
        bushPool.Clear ();
        grass1Pool.Clear ();
        grass2Pool.Clear ();
        smallDirtPatchPool.Clear ();
        bigDirtPatchPool.Clear ();
        smallCarrotPool.Clear ();
        propPool.Clear ();
        cachedComponents.Clear ();

        prefabDictionary [PoolableObjectId.Platform] = WorldManager.Instance.platformPrefab;
        prefabDictionary [PoolableObjectId.Bush] = WorldManager.Instance.bushPrefab;
        prefabDictionary [PoolableObjectId.Grass1] = WorldManager.Instance.grass1Prefab;
        prefabDictionary [PoolableObjectId.Grass2] = WorldManager.Instance.grass2Prefab;
        prefabDictionary [PoolableObjectId.SmallDirtPatch] = WorldManager.Instance.smallDirtPatchPrefab;
        prefabDictionary [PoolableObjectId.BigDirtPatch] = WorldManager.Instance.bigDirtPatchPrefab;
        prefabDictionary [PoolableObjectId.SmallCarrot] = WorldManager.Instance.smallCarrotPrefab;
        prefabDictionary [PoolableObjectId.Prop] = WorldManager.Instance.propPrefab;
    }

    public GameObject GetPoolableObject (PoolableObjectId poolableObjectId)
    {
        List<GameObject> availableObjects = poolDictionary [poolableObjectId];
        if (availableObjects.Count == 0) {
            // A new instance comes back as the prefab made it, with no reset step and no SetActive
            // call.
            return GameObject.Instantiate (prefabDictionary [poolableObjectId], WorldManager.Instance.terrainContainer.transform);
        }
        else {
            // Taking from the end means removal does not shift the list, and the newest pooled
            // object is reused first.
            GameObject pooledObject = availableObjects [availableObjects.Count - 1];
            availableObjects.RemoveAt (availableObjects.Count - 1);
            // The reset runs before SetActive(true), so the object is already restored when its
            // components wake.
            ResetPooledObjectIfNecessary (pooledObject, poolableObjectId);
            pooledObject.SetActive (true);
            return pooledObject;
        }
    }
    void ResetPooledObjectIfNecessary (GameObject pooledObject, PoolableObjectId poolableObjectId)
    {
        switch (poolableObjectId) {
            case PoolableObjectId.SmallCarrot:
                (cachedComponents [pooledObject] as SmallCarrotController).Reset ();
                Transform spriteTransform = pooledObject.transform.GetChild (0).GetChild (0);
                spriteTransform.gameObject.SetActive (true);
                spriteTransform.localPosition = Vector3.zero;
                break;
            default:
                break;
        }
    }

    public void PoolObject (GameObject gameObject, PoolableObjectId poolableObjectId)
    {
        gameObject.SetActive (false);
        poolDictionary [poolableObjectId].Add (gameObject);
        // Caching happens on pooling, not on instantiation, so a carrot's controller is first
        // looked up the first time the carrot is returned.
        CacheComponentsIfNecessary (gameObject, poolableObjectId);
    }
    void CacheComponentsIfNecessary (GameObject pooledObject, PoolableObjectId poolableObjectId)
    {
        switch (poolableObjectId) {
            case PoolableObjectId.SmallCarrot:
                // Entries stay after the object leaves the pool, so a carrot pooled again is
                // skipped here rather than passed to Add, which would throw on a repeated key.
                if (!cachedComponents.ContainsKey (pooledObject)) {
                    cachedComponents.Add (pooledObject, pooledObject.transform.GetChild (0).GetChild (0).GetComponent<SmallCarrotController> ());
                }
                break;
            default:
                break;
        }
    }
}
