/*
 * Loads one asset from a downloaded bundle file under the update folder, or from the built-in
 * Resources when no such file exists. Both methods are coroutines that leave the result in obj for
 * the caller to read after they finish.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.IO;

public class AssetLoader
{
    /// <summary>
    /// Result of the last Load or LoadByName, null when the asset was not found.
    /// </summary>
    public Object obj;

    //Bundle不存在时，从Resources加载
    public IEnumerator Load(string path)
    {
        string file = AssetBundleVersion.mAssetBundlesPath + path + ".assetbundle";
        if (File.Exists(file))
        {
            WWW www = new WWW("file:///" + AssetBundleVersion.mAssetBundlesPath + path + ".assetbundle");
            www.threadPriority = ThreadPriority.BelowNormal;
            yield return www;

            // Unload(false) drops the bundle but keeps the loaded asset alive, so obj stays
            // usable.
            obj = www.assetBundle.mainAsset;
            www.assetBundle.Unload(false);
            ObjectCheck(obj, "Bundle Load Failed Dir:" + path);
        }
        else
        {
            // The Resources path repeats the last folder name; for example, path UI/Shop loads
            // UI/Shop/Shop as a GameObject.
            obj = Resources.Load(path + "/" + Path.GetFileName(path), typeof(GameObject));
            ObjectCheck(obj, "Resource Load Failed Dir:" + path);
            yield return null;
        }
    }

    public IEnumerator LoadByName(string path, string name)
    {
        string file = AssetBundleVersion.mAssetBundlesPath + path + ".assetbundle";
        if (File.Exists(file))
        {
            WWW www = new WWW("file:///" + AssetBundleVersion.mAssetBundlesPath + path + ".assetbundle");
            www.threadPriority = ThreadPriority.BelowNormal;
            yield return www;
            obj = www.assetBundle.Load(name);
            www.assetBundle.Unload(false);
        }
        else
        {
            // The fallback looks for name inside the path folder; unlike Load, a missing asset is
            // not logged.
            obj = Resources.Load(path + "/" + name, typeof(GameObject));
            yield return null;
        }
    }

    private void ObjectCheck(Object obj, string outStr)
    {
        if (null == obj)
        {
            Debug.LogError(outStr);
        }

    }
}
