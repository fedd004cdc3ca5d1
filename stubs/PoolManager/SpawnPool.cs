// Stand-in for PoolManager's SpawnPool (PathologicalGames): spawns instances of the prefabs it is
// given, reuses despawned ones and sends them OnSpawned / OnDespawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        /// <summary>The prefabs this pool spawns, found by name (the inspector's prefab pools).</summary>
        public List<Transform> prefabs = new List<Transform>();

        private readonly Dictionary<Transform, string> instances = new Dictionary<Transform, string>();
        private readonly List<Transform> spawned = new List<Transform>();

        /// <summary>
        /// Reuses the first despawned instance of that prefab or makes a new one; PoolManager's
        /// prefab pool options (preloading, instance limits, culling) have no counterpart here.
        /// </summary>
        public Transform Spawn(string prefabName)
        {
            Transform inst = null;
            foreach (KeyValuePair<Transform, string> pair in instances)
            {
                if (pair.Value == prefabName && !spawned.Contains(pair.Key))
                {
                    inst = pair.Key;
                    break;
                }
            }
            if (inst == null)
            {
                inst = Instantiate(prefabs.Find(p => p.name == prefabName), transform);
                instances[inst] = prefabName;
            }
            spawned.Add(inst);
            inst.position = Vector3.zero;
            inst.rotation = Quaternion.identity;
            inst.gameObject.SetActive(true);
            inst.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            spawned.Remove(instance);
            instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
        }

        public void DespawnAll()
        {
            foreach (Transform inst in spawned.ToArray())
            {
                Despawn(inst);
            }
        }
    }
}
