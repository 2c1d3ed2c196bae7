// Replacement for FastPool: pools by id or prefab that hand out inactive objects taken back earlier, or fresh clones of the prefab.
using System.Collections.Generic;
using UnityEngine;

public class FastPoolManager : MonoBehaviour
{
    static readonly Dictionary<int, FastPool> pools = new Dictionary<int, FastPool>();

    /// <summary>Registers (or replaces) the pool with that id; the scene calls this for the pools the game fetches by id.</summary>
    public static FastPool CreatePool(int id, GameObject prefab)
    {
        return pools[id] = new FastPool(prefab);
    }

    /// <summary>The pool with that id; made for the prefab when missing and allowed, else null.</summary>
    public static FastPool GetPool(int id, GameObject prefab = null, bool createIfNotExists = true)
    {
        if (pools.TryGetValue(id, out var pool)) return pool;
        return createIfNotExists && prefab != null ? CreatePool(id, prefab) : null;
    }

    public static FastPool GetPool(GameObject prefab, bool createIfNotExists = true)
    {
        return GetPool(prefab.GetInstanceID(), prefab, createIfNotExists);
    }
}

public class FastPool
{
    readonly GameObject prefab;
    readonly List<GameObject> free = new List<GameObject>();

    internal FastPool(GameObject prefab) { this.prefab = prefab; }

    /// <summary>Reuses an object taken back with FastDestroy (still inactive) or clones the prefab; puts it under parent if given and activates it.</summary>
    public GameObject FastInstantiate(Transform parent = null)
    {
        free.RemoveAll(g => g == null || g.activeSelf);
        GameObject go;
        if (free.Count > 0)
        {
            go = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
        }
        else go = Object.Instantiate(prefab);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(true);
        return go;
    }

    /// <summary>Only deactivates the object and keeps it for reuse; it stays where it is in the hierarchy.</summary>
    public void FastDestroy(GameObject sceneObject)
    {
        sceneObject.SetActive(false);
        if (!free.Contains(sceneObject)) free.Add(sceneObject);
    }
}
