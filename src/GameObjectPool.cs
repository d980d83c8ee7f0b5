using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps returned objects by key for reuse. Return deactivates an object and Borrow activates it
/// again; Borrow gives null when the key has nothing left, and the caller then instantiates. An
/// object returned twice is kept once.
/// </summary>
public class GameObjectPool {
    private static GameObjectPool instance;
    private Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();

    public static GameObjectPool GetInstance() {
        if (instance == null) {
            instance = new GameObjectPool();
        }
        return instance;
    }

    public GameObject Borrow(string key) {
        List<GameObject> pool;
        if (!pools.TryGetValue(key, out pool)) {
            return null;
        }
        while (pool.Count > 0) {
            GameObject go = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            // Objects destroyed with their layer since they came back are dropped.
            if (go != null) {
                go.SetActive(true);
                return go;
            }
        }
        return null;
    }

    public void Return(string key, GameObject go) {
        if (go == null) {
            return;
        }
        List<GameObject> pool;
        if (!pools.TryGetValue(key, out pool)) {
            pool = new List<GameObject>();
            pools[key] = pool;
        }
        if (!pool.Contains(go)) {
            go.SetActive(false);
            pool.Add(go);
        }
    }

    /// <summary>Forgets every pooled object (the battle that owned them is over).</summary>
    public void Clear() {
        pools.Clear();
    }
}
