/*
 * Pools battle GameObjects per prefab so instances can be reused instead of created and destroyed.
 * Pre-warmed instances have every script disabled and their enabled flags recorded. They are put
 * on the "Water" layer and get a helper that deactivates them on their first Start. When an
 * instance is handed out, RestoreSript turns its scripts back on, moves it to "Battle", activates
 * it and removes the helper. An instance-to-prefab map lets FreeObject return an object to its
 * prefab's queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleObjCachePreloader : MonoBehaviour
{
    /// <summary>
    /// A pre-warmed instance that reaches Start before being handed out hides itself, and the
    /// helper is then removed.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(false);
        Destroy(this);
    }
    /// <summary>
    /// Removes the helper without deactivating, so an object being handed out stays active.
    /// </summary>
    public void EndThisShit()
    {
        Destroy(this);
    }
}



// 战斗物件缓存系统
// 这个系统会自动创建要用的战斗物件
// 可以先 InitCache 初始化某个物件要预留的个数
public class BattleObjectCache
{
    private static BattleObjectCache mInst = null;
    /// <summary>
    /// Created lazily on first access.
    /// </summary>
    public static BattleObjectCache Inst
    {
        get
        {
            if( mInst == null )
            {
                mInst = new BattleObjectCache();
            }
            return mInst;
        }
    }

    private Dictionary<GameObject, GameObject> mPrefabKeyDic = new Dictionary<GameObject, GameObject>();   //instance -> prefab
    private Dictionary<GameObject, BattleObjCache_QuePair> mObjCacheList = new Dictionary<GameObject, BattleObjCache_QuePair>();

    public BattleObjectCache()
    {
    }

    /// <summary>
    /// Counts both idle and handed-out instances across all pools.
    /// </summary>
    private int GetCurrentObjSum()
    {
        int nSum = 0;
        foreach (KeyValuePair<GameObject, BattleObjCache_QuePair> pair in mObjCacheList )
        {
            nSum += pair.Value.GetCount();
        }
        return nSum;
    }

    /// <summary>
    /// The pool is created on first use of a prefab, and the returned instance is recorded against
    /// its prefab so FreeObject can find it.
    /// </summary>
    public GameObject CreateInst( GameObject prefabObj )
    {
        GameObject newObj = null;
        if (mObjCacheList.ContainsKey(prefabObj) == true)
        {            
            newObj = mObjCacheList[prefabObj].GetObject();          
        }
        else
        {
            BattleObjCache_QuePair tmp = new BattleObjCache_QuePair(prefabObj);
            mObjCacheList.Add(prefabObj, tmp);
            newObj = tmp.GetObject();                       
        }
        if (!mPrefabKeyDic.ContainsKey(newObj))
        {
            mPrefabKeyDic.Add(newObj, prefabObj);
        }
        return newObj;
    }

    /// <summary>
    /// Objects never issued by CreateInst are destroyed instead of pooled.
    /// </summary>
    public void FreeObject( GameObject targetObj )
    {
        if (mPrefabKeyDic.ContainsKey(targetObj))
        {
            GameObject prefabObj = mPrefabKeyDic[targetObj];
            if (mObjCacheList.ContainsKey(prefabObj))
            {
                mObjCacheList[prefabObj].FreeObjcet(targetObj);
            }
        }
        else
        {
            GameObject.Destroy(targetObj);
        }
    }

    public void Clear()
    {
        foreach( KeyValuePair<GameObject, BattleObjCache_QuePair> pair in mObjCacheList )
        {
            if (pair.Value != null)
            {
                pair.Value.Clear();
            }
        }
        mObjCacheList.Clear();
        mPrefabKeyDic.Clear();
    }

    /// <summary>
    /// An existing pool grows by nCount, while a new pool is filled with nCount instances. iID is
    /// not read.
    /// </summary>
    public void InitCache( int iID, GameObject prefabObj, int nCount )
    {
        if (mObjCacheList.ContainsKey(prefabObj) == true)
        {
            mObjCacheList[prefabObj].EnlargeCache(nCount);
        }
        else
        {
            BattleObjCache_QuePair tmp = new BattleObjCache_QuePair(prefabObj);
            mObjCacheList.Add(prefabObj, tmp);
            tmp.InitCache(nCount);
        }     
    }
}

public class BattleObjCache_QuePair
{
    private GameObject mModle = null;
    private Queue<GameObject> mFree = new Queue<GameObject>();
    private HashSet<GameObject> mOccupy = new HashSet<GameObject>();
    /// <summary>
    /// Per instance, each script's enabled flag as saved before pre-warming.
    /// </summary>
    private Dictionary< GameObject, Dictionary<MonoBehaviour, bool> > mScriptDic = new Dictionary<GameObject, Dictionary<MonoBehaviour, bool>>();
    
    public BattleObjCache_QuePair( GameObject obj )
    {
        mModle = obj;
    }

    /// <summary>
    /// Destroys any current instances, then pre-warms nCount new ones.
    /// </summary>
    public void InitCache( int nCount )
    {
        foreach( GameObject tmpObj in mFree )
        {
            GameObject.Destroy(tmpObj);
        }
        foreach (GameObject tmpObj in mOccupy)
        {
            GameObject.Destroy(tmpObj);
        }
        mFree.Clear();
        mOccupy.Clear();

        for( int ii=0;ii<nCount;ii++ )
        {
            GameObject newObj = UnityEngine.Object.Instantiate(mModle) as GameObject;

            SaveScriptState(newObj);
            newObj.SetActive(true);
            mFree.Enqueue(newObj);
        }
    }

    /// <summary>
    /// Must run once per new instance, since Dictionary.Add throws on a duplicate key. The "Water"
    /// layer marks the instance as pre-warmed for RestoreSript.
    /// </summary>
    void SaveScriptState(GameObject obj)
    {
        Dictionary<MonoBehaviour, bool> tmpDic = new Dictionary<MonoBehaviour, bool>();

        MonoBehaviour[] scriptList = obj.GetComponentsInChildren<MonoBehaviour>();

        foreach (MonoBehaviour script in scriptList)
        {
            tmpDic.Add(script, script.enabled);
            script.enabled = false;
        }

        mScriptDic.Add(obj, tmpDic);

        obj.layer = LayerMask.NameToLayer("Water");
        obj.AddComponent<BattleObjCachePreloader>();
    }

    void RestoreSript(GameObject obj)
    {
        // Only pre-warmed instances have their scripts restored and get moved to "Battle". A freed
        // object is already on "Battle", so it skips this branch on reuse.
        if (obj.layer == LayerMask.NameToLayer("Water"))
        {
            if (mScriptDic.ContainsKey(obj) == true)
            {
                foreach (KeyValuePair<MonoBehaviour, bool> kv in mScriptDic[obj])
                {
                    if (kv.Key != null)
                    {
                        kv.Key.enabled = kv.Value;
                    }
                }
            }
            obj.layer = LayerMask.NameToLayer("Battle");
            obj.SetActive(true);
        }

        BattleObjCachePreloader tmpPreloader = obj.GetComponent<BattleObjCachePreloader>();

        if (tmpPreloader != null)
        {
            tmpPreloader.EndThisShit();
        }
    }

    public void EnlargeCache( int nCount )
    {
        for (int ii = 0; ii < nCount; ii++)
        {
            GameObject newObj = UnityEngine.Object.Instantiate(mModle) as GameObject;
            SaveScriptState(newObj);
            newObj.SetActive(true);
            mFree.Enqueue(newObj);
        }
    }

    public void Clear()
    {
        mModle = null;
        foreach (GameObject tmpObj in mFree)
        {
            GameObject.Destroy(tmpObj);
        }
        foreach( GameObject tmpObj in mOccupy )
        {
            GameObject.Destroy(tmpObj);
        }
        mFree.Clear();
        mOccupy.Clear();
        mScriptDic.Clear();
    }

    public GameObject GetObject()
    {
        GameObject newObj = null;

        // An instance made because the queue is empty is not put in mOccupy; it becomes tracked
        // once freed.
        if (mFree.Count == 0)
        {
            newObj = UnityEngine.Object.Instantiate(mModle) as GameObject;
        }
        else
        {
            newObj = mFree.Dequeue();
            // A queued instance destroyed elsewhere compares equal to null and is replaced.
            if( newObj == null )
            {
                newObj = UnityEngine.Object.Instantiate(mModle) as GameObject;
            }
            mOccupy.Add(newObj);
        }

        RestoreSript(newObj);
        return newObj;
    }

    /// <summary>
    /// The object is requeued as is; its layer, active state and scripts are left unchanged.
    /// </summary>
    public void FreeObjcet(GameObject obj)
    {
        mOccupy.Remove(obj);
        mFree.Enqueue(obj);
    }

    public int GetCount()
    {
        return mOccupy.Count + mFree.Count;
    }
}
