/*
 * Describes one map row read from eleven columns: ID, deploy type, template, level range, script
 * and transfer IDs, and name, info, prefab and stage strings. The static path prefixes are joined
 * with prefab and stage to build resource paths, and GetTransferId reads a map's transfer ID
 * through the shared table.
 */
using System;
using UnityEngine;


public class MapConfigField : Field
{
    const uint count = 11;
	
    public int   ID;
    public int   DeployType;
    public int   TemplateID;
    public int   MinLevel;
    public int   MaxLevel;
    public int   ScriptID; //剧情脚本ID
    public int	 transferID;

	public string name;
	public string info;
	public string prefab;
    public string stage;

    public static string uiPath = "Module/Navigate/StarFields/";
    public static string stagePath = "Environment/NavigateStages/";

    public MapConfigField() { }
	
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
            ID = System.Int32.Parse(fields[0]);
            DeployType = System.Int32.Parse(fields[1]);
            TemplateID = System.Int32.Parse(fields[2]);
            MinLevel = System.Int32.Parse(fields[3]);
            MaxLevel = System.Int32.Parse(fields[4]);
            ScriptID = Int32.Parse(fields[5]);
            transferID = Int32.Parse(fields[6]);
			
            name = fields[7];
            info = fields[8];
			prefab = fields[9];
            stage = fields[10];
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }
        return true;
    }

    public static int GetTransferId(int aiMapID)
    {
        // Reads transferID from whatever Table<MapConfigField>.GetField returns for the given map
        // ID.
        MapConfigField field = Table<MapConfigField>.GetField(aiMapID);
        return field.transferID;
    }
	
	/// <summary>
	/// Joins uiPath and prefab with no separator, so uiPath needs its trailing slash. A prefab of
	/// "Alpha" gives "Module/Navigate/StarFields/Alpha".
	/// </summary>
	public string PrefabDir
	{
		get
		{
			return uiPath + prefab;
		}
	}

    public string StageBundleDir
    {
        get
        {
            return stagePath + stage;
        }
    }
}
