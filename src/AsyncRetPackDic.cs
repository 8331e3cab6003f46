/*
 * Tracks pending asynchronous prefab loads keyed by object name. Each packet splits its path into
 * a bundle directory and a file name. The collection counts as done once every packet has been
 * removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AsyncRetPacket
{
    public GameObject mPrefab;
    public string mPrefabDir = string.Empty;
    public string mBundleDir = string.Empty;
    public string mObjName = string.Empty;

    public AsyncRetPacket(string prefabDir)
    {
        mPrefabDir = prefabDir;
        int last = prefabDir.LastIndexOf("/");
        // For "ui/panels/Shop", last is 9, so the bundle directory is the bundles root plus
        // "ui/panels" and the object name is "Shop".
        mBundleDir = AssetBundleVersion.mAssetBundlesPath + prefabDir.Substring(0, last);
        mObjName = prefabDir.Substring(last + 1, prefabDir.Length - last - 1);
    }
}

public class AsyncRetPackDic
{
    Dictionary<string, AsyncRetPacket> mDic = new Dictionary<string, AsyncRetPacket>();

    public Dictionary<string, AsyncRetPacket> Dic { get { return mDic; } }

    public AsyncRetPackDic()
    {

    }

    public bool IsDone { get { return mDic.Count == 0; } }

    public bool Add(AsyncRetPacket packet)
    {
        // Packets are keyed only by object name, so two paths ending in the same name count as
        // duplicates and the second is refused.
        if (mDic.ContainsKey(packet.mObjName))
        {
            return false;
        }

        mDic.Add(packet.mObjName, packet);
        return true;
    }

    public void RemovePacket(string mObjName)
    {
        if( mDic.ContainsKey(mObjName) )
        {
            mDic.Remove(mObjName);
        }
    }
}
