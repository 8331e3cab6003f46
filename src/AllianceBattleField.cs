/*
 * Reads one alliance battle row: column 0 is the ID, columns 2 to 19 are team values, and columns
 * 20 to 24 hold the name, level, leader, atlas folder and sprite. Column 1 is never read, and
 * errors are logged and return false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AllianceBattleField : Field
{
    static uint count = 25;
    public int ID;
    public string AllianceName;
    public int AllianceLevel;
    public string AllianceLeaderName;
    public List<int> AllianceTeams = new List<int>();
    public string AtlasDir;
    public string SpriteName;

    /// <summary>
    /// Counts only the positive team values Parse kept, not all 18 team columns.
    /// </summary>
    public int TeamNumber
    {
        get
        {
            return AllianceTeams.Count;
        }
    }

    /// <summary>
    /// Its two values mark the first and last team columns, 2 and 19.
    /// </summary>
    private enum eAllianceBattleNpcType
    {
        eNPC1 = 2,
        eNPC18 = 19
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
            int index = 0;
            ID = int.Parse(fields[index++]);
            index = (int)eAllianceBattleNpcType.eNPC1;
            for (; index <= (int)eAllianceBattleNpcType.eNPC18; index++)//2-19
            {
                int uiValue = 0;
                // Blank, non-numeric, zero or negative entries are skipped, so team columns
                // reading 5, 0, blank and 7 add two teams.
                int.TryParse(fields[index], out uiValue);
                if (uiValue > 0)
                    AllianceTeams.Add(uiValue);
            }
            index = (int)eAllianceBattleNpcType.eNPC18+1;
            AllianceName = fields[index++];
            int.TryParse(fields[index++],out AllianceLevel);
            AllianceLeaderName = fields[index++];
            AtlasDir = Game.LanguageText+"/" + fields[index++];
            SpriteName = fields[index++];
		}
        catch (Exception e)
		{
			Debug.LogException(e);
			return false;
		}
        return true;
	}
}
