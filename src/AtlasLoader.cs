/*
 * Loads UI atlas prefabs named by sprite path strings, yielding once per atlas, and caches each by
 * atlas path so GetSprite can later return its UIAtlas component. An atlas comes from an asset
 * bundle file under the bundles root when that file exists, and otherwise from Resources. The
 * bundle is unloaded with false after its main asset is taken, so the loaded object is kept.
 */
using System;
using System.Collections;
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class AtlasLoader
{
    public Dictionary<string, GameObject> UIAtlases = new Dictionary<string, GameObject>();

    public IEnumerator Load(string[] sprites)
    {
        // Null entries are only reported here, together with the non-null paths seen, and the
        // loading pass below skips them.
        bool sgin = false;
        string msg = string.Empty;
        foreach (string sprite in sprites)
        {
            if( sprite != null )
            {
                msg += " " + sprite;
            }
            else
            {
                sgin = true;
            }
        }
		if( sgin )
		{
			Debug.LogError("{AtlasLoader.Load}" + msg);
		}
        foreach (string sprite in sprites)
        {
            if( sprite != null )
            {
                string[] spriteSplit = sprite.Split(':');
                // Entries with more than one colon are skipped; an entry such as "ui/common:icon"
                // is cached under "ui/common".
                if (spriteSplit.Length > 2)
                {
                    continue;
                }
                if (!UIAtlases.ContainsKey(spriteSplit[0]))
                {
                    String url = AssetBundleVersion.mAssetBundlesPath + spriteSplit[0] + ".assetbundle";
                    if (File.Exists(url))
                    {
                        WWW www = new WWW("file:///" + url);
                        www.threadPriority = ThreadPriority.BelowNormal;
                        yield return www;
                        GameObject obj = (GameObject)www.assetBundle.mainAsset;

                        if (obj == null)
                        {
                            Debug.LogError("ERROR! Target Do Not Exist! Dir:" + spriteSplit[0]);
                        }

                        // A null asset is still cached, so that path is not retried and GetSprite
                        // returns null for it.
                        UIAtlases.Add(spriteSplit[0], obj);

                        www.assetBundle.Unload(false);
                    }
                    else
                    {
                        // The Resources path repeats the last segment, so "ui/common" loads
                        // "ui/common/common".
                        GameObject obj = Resources.Load(spriteSplit[0] + "/" + Path.GetFileName(spriteSplit[0]), typeof(GameObject)) as GameObject;

                        if (obj == null)
                        {
                            Debug.LogError("ERROR! Target Do Not Exist! Dir:" + spriteSplit[0]);
                        }

                        UIAtlases.Add(spriteSplit[0], obj);
                        yield return null;
                    }
                }
            }
        }
    }

    public UIAtlas GetSprite(string sprite)
    {
        UIAtlas retAtlas = null;
        try
        {
            // A key that was never cached throws from the indexer; the exception is logged and the
            // result stays null.
            GameObject go = UIAtlases[sprite];
            if( null != go)
            {
                retAtlas = go.GetComponent<UIAtlas>();
            }
        }
        catch (Exception exp)
        {
            Debug.LogError("{AtlasLoader.GetSprite} " + exp);
        }
        return retAtlas;
    }
}
