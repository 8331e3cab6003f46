/*
 * Stores one male name entry: an ID with first and second name strings, read from three columns.
 * The name columns are copied as plain strings, so on a full row only a non-numeric ID makes Parse
 * fail.
 */
using System;
using UnityEngine;

//男角色名字配置
public class MaleNameField : Field
{
    public int mID;
    public string mFirstname;
    public string mSecondname;

    public MaleNameField() { }

    static private uint count = 3;
    public override int GetKey()
    {
        return mID;
    }
    public override uint GetCount()
    {
        return count;
    }
    public override bool Parse(string[] fields)
    {
        try
        {
            mID = int.Parse(fields[0]);
            mFirstname =  fields[1];
            mSecondname = fields[2];
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }

        return true;
    }
}
