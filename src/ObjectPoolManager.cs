/*
 * Keeps named pools of a prefab's instances, parking idle ones inactive under a shared ObjectPool
 * object that is recreated if destroyed. Each pool lists every instance it made in all and the
 * reusable ones in idle. Get reuses idle ones and instantiates more up to maxSize, and Release
 * only deactivates and reparents. DelPool destroys everything in all, including instances still in
 * use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池管理：按名字建池，Get 取出一个未激活的拷贝并激活，Release 放回，DelPool 销毁整个池
/// </summary>
public class ObjectPoolManager : Singleton<ObjectPoolManager>
{
    private class GameObjectPool
    {
        public GameObject prefab;
        public int maxSize; // 0 不限制
        public Stack<GameObject> idle = new Stack<GameObject>();
        public List<GameObject> all = new List<GameObject>();
    }

    private Dictionary<string, GameObjectPool> pools = new Dictionary<string, GameObjectPool>();
    private GameObject poolRoot;

    // 池中闲置物体的父物体
    private Transform PoolRoot
    {
        get
        {
            if (poolRoot == null)
            {
                poolRoot = new GameObject("ObjectPool");
            }
            return poolRoot.transform;
        }
    }

    public void CreatePool(string poolName, int initSize, int maxSize, GameObject prefab)
    {
        // Any pool of the same name is destroyed first.
        DelPool(poolName);
        GameObjectPool pool = new GameObjectPool();
        pool.prefab = prefab;
        pool.maxSize = maxSize;
        pools.Add(poolName, pool);
        for (int i = 0; i < initSize; i++)
        {
            GameObject obj = Object.Instantiate(prefab, PoolRoot);
            obj.SetActive(false);
            pool.all.Add(obj);
            pool.idle.Push(obj);
        }
    }

    public GameObject Get(string poolName)
    {
        GameObjectPool pool;
        if (!pools.TryGetValue(poolName, out pool))
        {
            return null;
        }
        GameObject obj = null;
        // Destroyed objects compare equal to null in Unity, so they are skipped here. They still
        // stay in all and count toward maxSize.
        while (obj == null && pool.idle.Count > 0)
        {
            obj = pool.idle.Pop();
        }
        // 池空了就扩充
        if (obj == null)
        {
            // Example: with maxSize 5, five objects in all and nothing usable idle, Get returns
            // null. A maxSize of 0 never limits.
            if (pool.maxSize > 0 && pool.all.Count >= pool.maxSize)
            {
                return null;
            }
            obj = Object.Instantiate(pool.prefab, PoolRoot);
            pool.all.Add(obj);
        }
        obj.SetActive(true);
        return obj;
    }

    public void Release(string poolName, GameObject obj)
    {
        GameObjectPool pool;
        if (!pools.TryGetValue(poolName, out pool))
        {
            Object.Destroy(obj);
            return;
        }
        obj.SetActive(false);
        obj.transform.SetParent(PoolRoot, false);
        // Keeps a double release from putting one object in idle twice.
        if (!pool.idle.Contains(obj))
        {
            pool.idle.Push(obj);
        }
    }

    public void DelPool(string poolName)
    {
        GameObjectPool pool;
        if (pools.TryGetValue(poolName, out pool))
        {
            foreach (GameObject obj in pool.all)
            {
                Object.Destroy(obj);
            }
            pools.Remove(poolName);
        }
    }
}
