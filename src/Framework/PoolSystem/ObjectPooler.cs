/*
 * Keeps named pools of prebuilt, inactive prefab copies and hands them out for reuse instead of
 * instantiating at spawn time. Start builds one queue per configured Pool, so SpawnFromPool works
 * only after Start has run. Spawning cycles each queue round-robin: an object goes back to the
 * tail as soon as it is handed out. A pool of size N therefore hands out its oldest object again
 * on spawn N+1, even if that object is still active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UIElements;

public interface IPoolable
{
    void Deactivate();
    void OnPoolableObjectSpawn();
}
namespace Framework.PoolSystem
{
    public class ObjectPooler : Singleton<ObjectPooler>
    {
        [SerializeField] private List<Pool> m_Pools;
        private Dictionary<string, Queue<GameObject>> m_PoolDictionary;

        // Start is called before the first frame update
        void Start()
        {
            m_PoolDictionary = new Dictionary<string, Queue<GameObject>>();

            foreach (var pool in m_Pools)
            {
                Queue<GameObject> queue = new Queue<GameObject>();

                for (int i = 0; i < pool.poolSize; i++)
                {
                    GameObject obj = Instantiate(pool.prefab, transform);
                    obj.SetActive(false);
                    queue.Enqueue(obj);
                }

                // Dictionary.Add throws ArgumentException when two Pool entries share a poolName.
                m_PoolDictionary.Add(pool.poolName, queue);
            }
        }

        public GameObject SpawnFromPool(string poolName, Vector3 position, Transform parent, Quaternion rotation) {
            if (m_PoolDictionary.ContainsKey(poolName)) {
                // A pool of size zero has an empty queue, and Dequeue then throws
                // InvalidOperationException.
                GameObject objectToSpawn = m_PoolDictionary[poolName].Dequeue();
                objectToSpawn.SetActive(true);
                objectToSpawn.transform.position = position;
                objectToSpawn.transform.parent = parent;
                objectToSpawn.transform.rotation = rotation;

                var poolable = objectToSpawn.GetComponent<IPoolable>();
                if(poolable != null) {
                    // This lets the object reset itself; objects without an IPoolable component
                    // are spawned without this call.
                    poolable.OnPoolableObjectSpawn();
                }

                m_PoolDictionary[poolName].Enqueue(objectToSpawn);
                return objectToSpawn;
            } 
            Debug.LogWarning(string.Format("Pool with tag {0} does not exist", poolName));
            return null;
        }

        [Serializable]
        public class Pool
        {
            [SerializeField] private string m_PoolName;
            [SerializeField] private GameObject m_Prefab;
            [SerializeField] private int m_PoolSize;

            public string poolName => m_PoolName;
            public GameObject prefab => m_Prefab;
            public int poolSize => m_PoolSize;
        }
    }
}
