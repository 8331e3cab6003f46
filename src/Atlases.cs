/*
 * Keeps a static name-to-directory map that Parse fills from each atlas row. GetAtlas uses that
 * map to load atlas prefabs through Resources.Load and caches each loaded object. Rows must be
 * parsed before GetAtlas can find any directory.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Atlases : Field
{
    static uint count = 3;

    public int ID;
    public string name;
    public string dir;
    
    /// <summary>
    /// Cache of loaded prefabs keyed by the loaded object's name, which also holds the "Error"
    /// fallback.
    /// </summary>
    private static Hashtable mAtlasTable = new Hashtable();
    private static Hashtable mDirTable = new Hashtable();

    public static UIAtlas GetAtlas(string name)
    {
        GameObject obj = mAtlasTable[name] as GameObject;
        if ( obj != null )
        {
            return obj.GetComponent<UIAtlas>();
        }
        string dir = getDir(name);
        obj = Resources.Load(dir, typeof(GameObject)) as GameObject;
        if( obj != null )
		{
			// The prefab is stored under the loaded asset's name. A request whose name differs
			// from it misses the cache and loads again.
			mAtlasTable[obj.name] = obj;
			return obj.GetComponent<UIAtlas>();
		}
        else if( !mAtlasTable.ContainsKey("Error") )
        {
			// When the atlas cannot be loaded, the "Error" atlas is loaded once and cached. If
			// that also fails, null is returned and later calls try again.
			obj = Resources.Load(getDir("Error"), typeof (GameObject)) as GameObject;
			if( obj != null )
			{
		        mAtlasTable["Error"] = obj;
				return obj.GetComponent<UIAtlas>();
			}
			Debug.Log("[错误].[无法读取报错用图集]");
			return null;
        }
		// Once the fallback is cached, every failed lookup returns it.
		return ( mAtlasTable["Error"] as GameObject ).GetComponent<UIAtlas>();
    }

    private static string getDir(string atlasName)
    {
        if (mDirTable.ContainsKey(atlasName))
        {
            Debug.Log("[TIME:" + Time.time + "].["+mDirTable[atlasName] + "]");
            return mDirTable[atlasName] as string;
        }
        // Unknown names give an empty path.
        return string.Empty;
    }

	public override int GetKey()
	{
		return ID;
	}
	public override uint GetCount()
	{
		return count;
	}
	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);
			name = fields[1];
			dir = fields[2];
			
			// Hashtable.Add throws on a repeated name, which logs the exception and rejects the
			// row.
			mDirTable.Add(name, dir);
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
