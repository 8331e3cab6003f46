/*
 * Runs prefab loads from a bundle file or from Resources as coroutines on one scene instance,
 * reached through static methods. Start stores that instance in mLoader, so every static call
 * works only after the object has started. Results either go to a callback (Load) or are stored in
 * an AsyncRetPacket's mPrefab (LoadObject, LoadObjList). LoadObjList starts one coroutine per
 * packet of an AsyncRetPackDic, each removing its packet by name when done, and waits until the
 * dictionary reports IsDone.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using System.Collections.Generic;


public class AsyncLoader : MonoBehaviour
{
    public delegate IEnumerator AsyncFun(string dir, AsyncCBKRetObj asyncCallBack, bool lastDestory);
    public delegate void AsyncCBKRetObj(GameObject obj);
    /// <summary>
    /// Set in Start; the last instance to start wins.
    /// </summary>
    static AsyncLoader mLoader = null;

    void Start()
    {
        mLoader = this;
    }

    public static AsyncRetPacket CreateRetPacket(string prefabDir)
    {
        return new AsyncRetPacket(prefabDir);
    }

    public static void Load(string dir, AsyncCBKRetObj asyncCallBack)
    {
        // Defaults lastDestory to true.
        Load(dir, asyncCallBack, true);
    }

    public static void Load(string dir, AsyncCBKRetObj asyncCallBack, bool lastDestory)
    {
        if (mLoader != null)
        {
            mLoader.StartCoroutine
                (
                    mLoader.LoadObj(dir, asyncCallBack, lastDestory)
                );
        }
        else
        {
            Debug.LogError("AsyncLoader Is Not Ready, AsyncLoader mLoader == null");
            return;
        }
    }

    public static IEnumerator LoadObjList(AsyncRetPackDic packDic)
    {
        foreach (KeyValuePair<string, AsyncRetPacket> pair in packDic.Dic)
        {
            mLoader.StartCoroutine
                (
                    mLoader.LoadObjInDic(pair.Value, packDic)
                );
        }

        // Checks once per frame while the per-packet coroutines remove their entries as they
        // finish.
        while (!packDic.IsDone)
        {
            yield return 1;
        }
    }

    public static IEnumerator LoadObject(AsyncRetPacket packet)
    {
        yield return mLoader.StartCoroutine
            (
                mLoader.LoadObj(packet)
            );
    }

    public IEnumerator LoadObj(string prefabDir, AsyncCBKRetObj asyncCallBack, bool lastDestory)
    {
        if (string.IsNullOrEmpty(prefabDir))
        {
            yield break;
        }
        // Waits one frame before loading, so the callback never runs in the same frame as the Load
        // call.
        yield return null;

        // Only the bundle path of a new packet is used, so the bundle location follows the same
        // rule as for packets.
        string bundleDir = CreateRetPacket(prefabDir).mBundleDir;

        GameObject obj = null;
        WWW wwwPrefab = null;

        if (File.Exists(bundleDir + ".assetbundle"))
        {
            wwwPrefab = new WWW("file:///" + bundleDir + ".assetbundle");
        }
        else
        {
            // Resources uses the prefab directory as given rather than the bundle path, and the
            // callback runs without a further yield.
            obj = Resources.Load(prefabDir) as GameObject;
            if (obj != null)
            {
                asyncCallBack(obj);
                if (lastDestory)
                {
                    obj = null;
                }
            }
            else
            {
                Debug.LogError("AsyncLoader Error : Target File Do not Exist. Prefab Dir: " + prefabDir);
            }
            yield break;
        }

        yield return wwwPrefab;

        // On a WWW error the callback is never called, so a caller waiting for it receives
        // nothing.
        if (string.IsNullOrEmpty(wwwPrefab.error))
        {
            obj = wwwPrefab.assetBundle.mainAsset as GameObject;
            // Releases the bundle but keeps the loaded prefab alive for the callback.
            wwwPrefab.assetBundle.Unload(false);
            asyncCallBack(obj);
            if (lastDestory)
            {
                obj = null;
            }
        }
        else
        {
            Debug.LogError("AsyncLoader Error : " + wwwPrefab.error);
            yield break;
        }
    }

    /// <summary>
    /// Fills packet.mPrefab on success; on any failure it only logs and leaves mPrefab unchanged.
    /// </summary>
    IEnumerator LoadObj(AsyncRetPacket packet)
    {
        GameObject obj = null;
        WWW wwwPrefab = null;

        if (File.Exists(packet.mBundleDir + ".assetbundle"))
        {
            wwwPrefab = new WWW("file:///" + packet.mBundleDir + ".assetbundle");

            yield return wwwPrefab;

            if (string.IsNullOrEmpty(wwwPrefab.error))
            {
                obj = wwwPrefab.assetBundle.mainAsset as GameObject;
                packet.mPrefab = obj;
                wwwPrefab.assetBundle.Unload(false);
            }
            else
            {
                Debug.LogError("AsyncLoader Error : " + wwwPrefab.error);
            }
        }
        else
        {
            obj = Resources.Load(packet.mPrefabDir) as GameObject;
            if (obj != null)
            {
                packet.mPrefab = obj;
            }
            else
            {
                Debug.LogError("AsyncLoader Error : Target File Do not Exist. Prefab Dir: " + packet.mPrefabDir);
            }
        }

        yield break;
    }

    IEnumerator LoadObjInDic(AsyncRetPacket packet, AsyncRetPackDic packList)
    {
        yield return mLoader.StartCoroutine
            (
                LoadObj(packet)
            );

        // Runs after the load whether or not it succeeded, so a failed packet still counts as
        // finished for LoadObjList.
        packList.RemovePacket(packet.mObjName);
    }
}
