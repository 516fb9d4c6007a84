using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps despawned objects per prefab and hands them out again instead of instantiating new ones.
/// </summary>
public static class SimplePool
{
    // Inactive instances waiting for reuse, per prefab.
    static Dictionary<GameObject, Stack<GameObject>> pools = new Dictionary<GameObject, Stack<GameObject>>();

    // The prefab each pooled instance was spawned from.
    static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// Spawns and despawns qty instances so later spawns come from the pool.
    /// </summary>
    public static void Preload(GameObject prefab, int qty)
    {
        GameObject[] objs = new GameObject[qty];
        for (int i = 0; i < qty; i++)
        {
            objs[i] = Spawn(prefab, Vector2.zero, Quaternion.identity);
        }
        for (int i = 0; i < qty; i++)
        {
            Despawn(objs[i]);
        }
    }

    /// <summary>
    /// Reuses a despawned instance of the prefab when there is one, skipping any that a scene
    /// change destroyed; otherwise instantiates the prefab. The instance is placed and activated.
    /// </summary>
    public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        if (!pools.ContainsKey(prefab))
        {
            pools[prefab] = new Stack<GameObject>();
        }

        GameObject obj = null;
        while (!obj && pools[prefab].Count > 0)
        {
            obj = pools[prefab].Pop();
        }

        if (!obj)
        {
            obj = Object.Instantiate(prefab, pos, rot);
            prefabOf[obj] = prefab;
        }

        obj.transform.position = pos;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Deactivates a pooled object and keeps it for its prefab; an object no pool spawned is
    /// destroyed.
    /// </summary>
    public static void Despawn(GameObject obj)
    {
        if (prefabOf.ContainsKey(obj))
        {
            obj.SetActive(false);
            pools[prefabOf[obj]].Push(obj);
        }
        else
        {
            Object.Destroy(obj);
        }
    }
}
