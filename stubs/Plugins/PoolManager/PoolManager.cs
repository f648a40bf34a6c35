// Stand-in for PoolManager (PathologicalGames): pools that spawn from a prefab, despawn back into the pool and reuse what they hold.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> _pools = new Dictionary<string, SpawnPool>();

        // As in PoolManager: the owner object is named "<name>Pool"; SpawnPool.Awake strips "Pool" again and registers itself.
        public SpawnPool Create(string poolName)
        {
            var owner = new GameObject(poolName + "Pool");
            return owner.AddComponent<SpawnPool>();
        }

        public bool ContainsKey(string poolName)
        {
            return _pools.ContainsKey(poolName);
        }

        public SpawnPool this[string key]
        {
            get
            {
                if (!_pools.TryGetValue(key, out SpawnPool pool))
                    throw new KeyNotFoundException(string.Format("A Pool with the name '{0}' not found. \nPools={1}", key, string.Join(", ", _pools.Keys)));
                return pool;
            }
        }

        internal void Add(SpawnPool pool)
        {
            if (_pools.ContainsKey(pool.poolName))
            {
                Debug.LogError(string.Format("A pool with the name '{0}' already exists. This should only happen if a SpawnPool with this name is added to a scene twice.", pool.poolName));
                return;
            }
            _pools.Add(pool.poolName, pool);
        }

        internal void Remove(SpawnPool pool)
        {
            if (_pools.TryGetValue(pool.poolName, out SpawnPool registered) && ReferenceEquals(registered, pool))
                _pools.Remove(pool.poolName);
        }
    }

    public class PrefabsDict
    {
        private readonly Dictionary<string, Transform> _prefabs = new Dictionary<string, Transform>();

        public bool ContainsKey(string prefabName)
        {
            return _prefabs.ContainsKey(prefabName);
        }

        public Transform this[string key]
        {
            get
            {
                if (!_prefabs.TryGetValue(key, out Transform prefab))
                    throw new KeyNotFoundException(string.Format("A Prefab with the name '{0}' not found. \nPrefabs={1}", key, string.Join(", ", _prefabs.Keys)));
                return prefab;
            }
        }

        internal void Add(string prefabName, Transform prefab) { _prefabs.Add(prefabName, prefab); }
        internal void Clear() { _prefabs.Clear(); }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        public PrefabsDict prefabs = new PrefabsDict();
        private bool _dontDestroyOnLoad;
        private readonly List<PrefabPool> _prefabPools = new List<PrefabPool>();
        private readonly List<Transform> _spawned = new List<Transform>();

        public bool dontDestroyOnLoad
        {
            get { return _dontDestroyOnLoad; }
            set
            {
                _dontDestroyOnLoad = value;
                if (value) Object.DontDestroyOnLoad(gameObject);
            }
        }

        internal Transform group { get { return transform; } }

        private void Awake()
        {
            if (_dontDestroyOnLoad) Object.DontDestroyOnLoad(gameObject);
            if (poolName == "")
                poolName = gameObject.name.Replace("Pool", "").Replace("(Clone)", "");
            PoolManager.Pools.Add(this);
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(this);
            StopAllCoroutines();
            _spawned.Clear();
            foreach (PrefabPool pool in _prefabPools) pool.SelfDestruct();
            _prefabPools.Clear();
            prefabs.Clear();
        }

        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (GetPrefabPool(prefabPool.prefab) != null)
                throw new Exception(string.Format("Prefab '{0}' is already in  SpawnPool '{1}'. Prefabs can be in more than 1 SpawnPool but cannot be in the same SpawnPool twice.", prefabPool.prefab.name, poolName));
            prefabPool.spawnPool = this;
            _prefabPools.Add(prefabPool);
            prefabs.Add(prefabPool.prefab.name, prefabPool.prefab);
            if (!prefabPool.preloaded) prefabPool.PreloadInstances();
        }

        private PrefabPool GetPrefabPool(Transform prefab)
        {
            foreach (PrefabPool pool in _prefabPools)
                if (pool.prefab == prefab) return pool;
            return null;
        }

        public Transform Spawn(string prefabName)
        {
            return Spawn(prefabs[prefabName], Vector3.zero, Quaternion.identity);
        }

        public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
        {
            return Spawn(prefabs[prefabName], pos, rot);
        }

        private Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            PrefabPool pool = GetPrefabPool(prefab);
            if (pool == null)
            {
                pool = new PrefabPool(prefab);
                CreatePrefabPool(pool);
            }
            Transform inst = pool.SpawnInstance(pos, rot);
            if (inst == null) return null;
            if (inst.parent != group) inst.parent = group;
            _spawned.Add(inst);
            inst.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            bool despawned = false;
            foreach (PrefabPool pool in _prefabPools)
            {
                if (pool.spawned.Contains(instance))
                {
                    despawned = pool.DespawnInstance(instance, true);
                    break;
                }
                if (pool.despawned.Contains(instance))
                {
                    Debug.LogError(string.Format("SpawnPool {0}: {1} has already been despawned. You cannot despawn something more than once!", poolName, instance.name));
                    return;
                }
            }
            if (!despawned)
            {
                Debug.LogError(string.Format("SpawnPool {0}: {1} not found in SpawnPool", poolName, instance.name));
                return;
            }
            _spawned.Remove(instance);
        }

        public void Despawn(Transform instance, float seconds)
        {
            StartCoroutine(DoDespawnAfterSeconds(instance, seconds));
        }

        private IEnumerator DoDespawnAfterSeconds(Transform instance, float seconds)
        {
            GameObject go = instance.gameObject;
            while (seconds > 0)
            {
                yield return null;
                if (!go.activeInHierarchy) yield break;
                seconds -= Time.deltaTime;
            }
            Despawn(instance);
        }
    }

    public class PrefabPool
    {
        public Transform prefab;
        public int preloadAmount = 1;
        public bool cullDespawned = false;
        public int cullAbove = 50;
        public int cullDelay = 60;
        internal SpawnPool spawnPool;
        internal bool preloaded;
        internal readonly List<Transform> spawned = new List<Transform>();
        internal readonly List<Transform> despawned = new List<Transform>();
        private bool _cullingActive;
        private const int CullMaxPerPass = 5;

        public PrefabPool(Transform prefab)
        {
            this.prefab = prefab;
        }

        private int totalCount { get { return spawned.Count + despawned.Count; } }

        internal void PreloadInstances()
        {
            preloaded = true;
            if (cullDespawned && preloadAmount > cullAbove)
                Debug.LogWarning(string.Format("SpawnPool {0} ({1}): You turned ON Culling and entered a 'Cull Above' threshold greater than the 'Preload Amount'! This will cause the culling feature to trigger immediatly, which is wrong conceptually.", spawnPool.poolName, prefab.name));
            for (int i = 0; i < preloadAmount; i++)
                DespawnInstance(SpawnNew(Vector3.zero, Quaternion.identity), false);
        }

        /// <summary>
        /// This stub has no instance limit: a new instance is made whenever none is despawned,
        /// whereas PoolManager's limitInstances option can make a spawn return null.
        /// </summary>
        internal Transform SpawnInstance(Vector3 pos, Quaternion rot)
        {
            if (despawned.Count == 0) return SpawnNew(pos, rot);
            Transform inst = despawned[0];
            despawned.RemoveAt(0);
            spawned.Add(inst);
            inst.position = pos;
            inst.rotation = rot;
            inst.gameObject.SetActive(true);
            return inst;
        }

        private Transform SpawnNew(Vector3 pos, Quaternion rot)
        {
            if (pos == Vector3.zero) pos = spawnPool.group.position;
            if (rot == Quaternion.identity) rot = spawnPool.group.rotation;
            var go = Object.Instantiate(prefab.gameObject);
            Transform inst = go.transform;
            inst.position = pos;
            inst.rotation = rot;
            inst.name += (totalCount + 1).ToString("#000");
            inst.parent = spawnPool.group;
            spawned.Add(inst);
            return inst;
        }

        internal bool DespawnInstance(Transform xform, bool sendEventMessage)
        {
            spawned.Remove(xform);
            despawned.Add(xform);
            if (sendEventMessage)
                xform.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            xform.gameObject.SetActive(false);
            if (!_cullingActive && cullDespawned && totalCount > cullAbove)
            {
                _cullingActive = true;
                spawnPool.StartCoroutine(CullDespawned());
            }
            return true;
        }

        // Destroys despawned instances above cullAbove, a few every cullDelay seconds.
        private IEnumerator CullDespawned()
        {
            yield return new WaitForSeconds(cullDelay);
            while (totalCount > cullAbove)
            {
                for (int i = 0; i < CullMaxPerPass; i++)
                {
                    if (totalCount <= cullAbove || despawned.Count == 0) break;
                    Transform inst = despawned[0];
                    despawned.RemoveAt(0);
                    Object.Destroy(inst.gameObject);
                }
                if (despawned.Count == 0) break;
                yield return new WaitForSeconds(cullDelay);
            }
            _cullingActive = false;
        }

        internal void SelfDestruct()
        {
            foreach (Transform inst in despawned) if (inst != null) Object.Destroy(inst.gameObject);
            foreach (Transform inst in spawned) if (inst != null) Object.Destroy(inst.gameObject);
            spawned.Clear();
            despawned.Clear();
        }
    }
}
