/*
 * Holds one grid cell's state: its index, its grid coordinates, and the building placed on it (ID
 * and GUID). A value of -1, or 0 for the GUID, means unset.
 */
using UnityEngine;

public class Lane : MonoBehaviour
{
    public ulong mBuildGUID = 0;
    public int mIndex = -1;//格子索引
    public int mBuildID = -1;//放置建筑ID
    public int mRowX = -1;
    public int mRowY = -1;

    public bool CheckBuild()
    {
        if (mBuildID == -1)
        {
            return false;
        }
        return true;
    }

    public void SetIndex(int nIndex)
    {
        mIndex = nIndex;
    }
    public int GetIndex()
    {
        return mIndex;
    }

    public void SetID(int ID)
    {
        mBuildID = ID;
    }
    public int GetID()
    {
        return mBuildID;
    }

    public void SetRowX(int x)
    {
        mRowX = x;
    }
    public int GetRowX()
    {
        return mRowX;
    }

    public void SetRowY(int y)
    {
        mRowY = y;
    }
    public int GetRowY()
    {
        return mRowY;
    }

    public void SetBuildGUID(ulong GUID)
    {
        mBuildGUID = GUID;
    }
    public ulong GetBuildGUID()
    {
        return mBuildGUID;
    }

    public void Set(Lane l)
    {
        mIndex = l.mIndex;
        mBuildID = l.mBuildID;
        mRowX = l.mRowX;
        mRowY = l.mRowY;
        mBuildGUID = l.mBuildGUID;
    }

    public void Clear()
    {
        mIndex = -1;
        mBuildID = -1;
        mRowX = -1;
        mRowY = -1;
        mBuildGUID = 0;
    }
}
