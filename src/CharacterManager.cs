/*
 * Registers character prefabs loaded from Resources into a shared PoolObject, once per file name,
 * and passes pop and push calls straight through to it. Callers must run CharacterInit for a name
 * before popping it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : MonoBehaviour {

    public PoolObject mPoolObject;
    public List<string> objectPoolName = new List<string>();

    // Use this for initialization
    void Start () {
	
	}

    public void CharacterInit(string fileName)
    {
        // Names already registered return early, so each prefab enters the pool at most once per
        // manager.
        if (objectPoolName.Contains(fileName))
        {
            return;
        }

        string loadName = string.Format("Prefab/Character/Prefab{0}", fileName);
        GameObject prefabCharacter = Resources.Load(loadName) as GameObject;

        // Each character gets a pool entry of one instance; the entry is added before Initialize
        // so the pool can find it by name.
        PooledObject poolItem = new PooledObject();
        poolItem.poolCount = 1;
        poolItem.prefab = prefabCharacter;
        poolItem.poolItemName = fileName;
        mPoolObject.objectPool.Add(poolItem);
        objectPoolName.Add(fileName);

        mPoolObject.Initialize(fileName);
    }

    public GameObject PopFromPool(string name, Transform transform = null)
    {
        return mPoolObject.PopFromPool(name, transform);
    }

    public void PushToPool(string name, GameObject _object)
    {
        mPoolObject.PushToPool(name, _object);
    }
}
