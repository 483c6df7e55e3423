using UnityEngine;
using System.Collections.Generic;

public class PooledObject
{
	public string poolItemName = string.Empty;
	public GameObject prefab;
	public int poolCount;
}

public class PoolObject : MonoBehaviour
{
	public List<PooledObject> objectPool = new List<PooledObject>();

	// The inactive copies kept for each pool item name.
	Dictionary<string, List<GameObject>> mFree = new Dictionary<string, List<GameObject>>();

	public void Initialize(string name)
	{
		mFree[name] = new List<GameObject>();
		for (int i = 0; i < GetPool(name).poolCount; i++)
			PushToPool(name, Instantiate(GetPool(name).prefab, transform));
	}

	// Hands out an inactive copy, making one when none is left.
	public GameObject PopFromPool(string name, Transform parent = null)
	{
		List<GameObject> free = mFree[name];
		if (free.Count == 0)
			PushToPool(name, Instantiate(GetPool(name).prefab, transform));

		GameObject obj = free[0];
		free.RemoveAt(0);
		if (parent)
			obj.transform.SetParent(parent);
		return obj;
	}

	public void PushToPool(string name, GameObject obj)
	{
		obj.SetActive(false);
		obj.transform.SetParent(transform);
		mFree[name].Add(obj);
	}

	PooledObject GetPool(string name)
	{
		return objectPool.Find(item => item.poolItemName == name);
	}
}
