/*
 * Static wrapper over one scene spawn pool, found by the GlobalPool object name; Init must run
 * before any other call. Despawn kills the transform's tweens first, so no tween keeps running on
 * a pooled object.
 */
using UnityEngine;
using Tween = DG.Tweening.Tween;
using DG.Tweening;

public class Pool {
    static PathologicalGames.SpawnPool globalPool;

    public Pool() { }

    public static Transform GetPoolTransform() {
        return globalPool.transform;
    }

    public static void Init() {
        globalPool = GameObject.Find("GlobalPool").GetComponent<PathologicalGames.SpawnPool>();
    }

    public static Transform Spawn(string prefab_name) {
        return globalPool.Spawn(prefab_name);
    }

    public static void Despawn(Transform xform) {
        xform.DOKill();
        globalPool.Despawn(xform);
    }

    public static void DespawnAll() {
        globalPool.DespawnAll();
    }
}
