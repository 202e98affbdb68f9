using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps ready-made copies of effects, coins and pick-ups, looked up by item type and prefab name,
/// and makes more when every copy of a prefab is in use.
/// </summary>
public class PoolManager : Manager
{
    public enum ItemType
    {
        Effect,
        Coin,
        Powerup
    }

    [Serializable]
    public class PoolPrefab
    {
        public ItemType type;
        // Needs a PoolObject on its root.
        public GameObject prefab;
        public int amount = 1;
    }

    public static PoolManager Instance { get; private set; }

    public List<PoolPrefab> prefabs = new List<PoolPrefab>();

    private Dictionary<ItemType, Dictionary<string, PoolPrefab>> prefabsByName;
    private Dictionary<PoolPrefab, List<PoolObject>> pools;

    public override void Initialize()
    {
        Instance = this;

        prefabsByName = new Dictionary<ItemType, Dictionary<string, PoolPrefab>>();
        pools = new Dictionary<PoolPrefab, List<PoolObject>>();
        for (int i = 0; i < prefabs.Count; i++)
        {
            PoolPrefab poolPrefab = prefabs[i];
            if (!prefabsByName.ContainsKey(poolPrefab.type))
            {
                prefabsByName[poolPrefab.type] = new Dictionary<string, PoolPrefab>();
            }
            prefabsByName[poolPrefab.type][poolPrefab.prefab.name] = poolPrefab;
            pools[poolPrefab] = new List<PoolObject>();
            for (int a = 0; a < poolPrefab.amount; a++)
            {
                CreatePoolObject(poolPrefab);
            }
        }
    }

    /// <summary>
    /// New copies wait inactive under this manager, which is where Reset puts them back.
    /// </summary>
    private PoolObject CreatePoolObject(PoolPrefab poolPrefab)
    {
        GameObject instance = Instantiate(poolPrefab.prefab);
        instance.transform.SetParent(transform);
        PoolObject poolObject = instance.GetComponent<PoolObject>();
        poolObject.Setup();
        instance.SetActive(false);
        pools[poolPrefab].Add(poolObject);
        return poolObject;
    }

    /// <summary>
    /// Takes an inactive copy of the named prefab, puts it under parent (the scene root for null)
    /// at the world position, and turns it on.
    /// </summary>
    public PoolObject ActivateFromPool(ItemType type, string name, Transform parent, Vector3 position)
    {
        PoolPrefab poolPrefab = prefabsByName[type][name];
        PoolObject poolObject = pools[poolPrefab].Find(p => !p.gameObject.activeSelf);
        if (poolObject == null)
        {
            poolObject = CreatePoolObject(poolPrefab);
        }
        poolObject.transform.SetParent(parent);
        poolObject.transform.position = position;
        poolObject.gameObject.SetActive(true);
        return poolObject;
    }

    public void DeactivateFromPool(PoolObject poolObject)
    {
        poolObject.Reset();
    }
}
