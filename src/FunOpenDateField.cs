/*
 * Holds per-server opening windows for features and answers whether a feature is open at a given
 * time. Parse folds the server ID and feature ID into one key, Get rebuilds that key to fetch the
 * row, and IsOpen compares the converted time against the row's begin and end values.
 */
using System;
using UnityEngine;


public class FunOpenDateField : Field
{
    public enum FunType
    {
        eGambling = 1,
        eEDLottery = 2,
        eEDLRank = 3
    }

    private const uint count = 5;
    public int ID;
    public int miBeginTime;
    public int miEndTime;

    public override int GetKey()
    {
        return ID;
    }

    public override uint GetCount()
    {
        return (uint)count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int iServerID = int.Parse(fields[1]);
            int iID = int.Parse(fields[2]);
            ID = GenKey(iServerID,iID);

            miBeginTime = int.Parse(fields[3]);
            miEndTime = int.Parse(fields[4]);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

    private static int GenKey(int aiServerID,int aiFunID )
    {
        // Server 12 and feature 2 give key 12002; feature IDs of 1000 or more would overlap the
        // next server's keys.
        return aiServerID * 1000 + aiFunID;
    }

    // 返回null表示表格中没有此服务器对应的信息
    public static FunOpenDateField Get( int aiServerID , FunType aFunID )
    {
        if ( Table<FunOpenDateField>.IsHaveField( GenKey( aiServerID , (int)aFunID ) ) )
        {
            return Table<FunOpenDateField>.GetField( GenKey( aiServerID, (int)aFunID ) );
        }
        return null;
    }

    public static bool IsOpen( int aiServerID , FunType aFunID , uint uTime )
    {
        FunOpenDateField field = Get( aiServerID , aFunID );

        if ( null == field )
        {
            return false;
        }

        uint beginTime = (uint)field.miBeginTime;
        uint endTime = (uint)field.miEndTime;
        uint curTime = GameTool.GetCurDate(uTime);
        // Both bounds are inclusive, and a server with no row for the feature is reported closed.
        if ( ( curTime >= beginTime ) && ( curTime <= endTime ) )
        {
            return true;
        }
        return false;
    }
}
