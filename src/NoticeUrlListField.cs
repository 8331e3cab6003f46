/*
 * Holds one notice-URL row keyed by server ID: two URLs and fifteen parameter columns, each split
 * on '|' into a string array.
 */
using UnityEngine;
using System;

public class NoticeUrlListField : Field {

    private const uint count = 18;

    public int miServerID;
    public string mstrNoticeUrl = string.Empty;
    public string mstrActivityUrl = string.Empty;

    /// <summary>
    /// Row i holds column i + 3, so valid indices for GetParamByTypeId are 0 to 14. The row array
    /// itself is returned, not a copy.
    /// </summary>
    public string[][] mParam = new string[15][];
    
    public override int GetKey()
    {
        return miServerID;
    }

    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            miServerID = int.Parse(fields[0]);
            mstrNoticeUrl = fields[1];
            mstrActivityUrl = fields[2];
            for(int i = 0; i < 15; ++i)
            {
                mParam[i]  = fields[i+3].Split('|');
            }

        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

    public string[] GetParamByTypeId(int idx)
    {
        return mParam[idx];
    }
}
