// 军团任务活跃度

using System;
using UnityEngine;

public class VitalityField : Field
{
    public int ID;
    public string mstrDes;
    public int miCount;
    public int miScore;
    public int miGotoId;      

    /// <summary>
    /// Five columns: ID, description, count, score and goto ID.
    /// </summary>
    private static UInt32 count = 5;

    override public int GetKey()
    {
        return ID;
    }

    override public UInt32 GetCount()
    {
        return count;
    }

    override public bool Parse(string[] fields)
    {
        try
        {
            ID = int.Parse(fields[0]);
            mstrDes = fields[1];
            // Turns the two-character text backslash-n from the table into a real line break, so
            // 'a\nb' becomes two lines.
            mstrDes = mstrDes.Replace(@"\n", string.Empty + '\n');
            miCount = int.Parse(fields[2]);
            miScore = int.Parse(fields[3]);
            miGotoId = int.Parse(fields[4]);            
        }
        catch (Exception except)
        {
            Debug.LogException(except);
            return false;
        }

        return true;
    }
}
