/*
 * Parses three-column rows that map an ID to a name and a sprite name. Each name goes into a
 * static table shared by all instances, so GetSprite can look up a sprite by name.
 */
using System;
using System.Collections;
using UnityEngine;

public class Sprites : Field
{
	//----------------------------------------
	// set information
	//----------------------------------------
	public int			ID;
	public string       name;
	
    public string       spriteName;

    /// <summary>
    /// Lives for the whole process and is only ever added to; nothing here removes entries.
    /// </summary>
    private static Hashtable mSpriteNameTable = new Hashtable();

	//----------------------------------------
	// Obj instance
	//----------------------------------------
	static UInt32 count = 3;
	public override int GetKey()
	{
		return ID;
	}

	public override UInt32 GetCount()
	{
		return count;
	}
	
	public override bool Parse(string[] fields)
	{
		try
		{
			//----------------------------------------
			// set information
			//----------------------------------------
			ID = int.Parse(fields[0]);
			name = fields[1];
			spriteName = fields[2];
            // Hashtable.Add throws on a repeated name, so a duplicate row is logged and Parse
            // returns false, with its fields already set.
            mSpriteNameTable.Add(name, spriteName);
        }
		catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// Returns an empty string for any name that no parsed row added.
    /// </summary>
    public static string GetSprite(string name)
    {
        if(mSpriteNameTable.ContainsKey(name))
        {
            return mSpriteNameTable[name] as string;
        }

        return string.Empty;
    }
}
