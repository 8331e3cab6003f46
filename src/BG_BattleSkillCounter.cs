/*
 * Counts instances per skill ID. Each skill gets a BattleSkillCache_QuePair, created on the first
 * CreateInst for that ID, which tracks free and occupied slots. CreateInst occupies a slot and
 * FreeObject releases one. GetSkillCount reports free plus occupied, so a skill's count grows only
 * when no free slot is left.
 */
using System.Collections.Generic;


public class BG_BattleSkillCounter 
{
    public BG_BattleSkillCounter()
    {
    }

    private int GetCurrentObjSum()
    {
        int iAllObjCount = 0;
        foreach(KeyValuePair<int, BattleSkillCache_QuePair> pairIt in mObjCacheList)
        {  
            iAllObjCount = iAllObjCount + pairIt.Value.GetCount();
        }
        return iAllObjCount;
    }

    public void CreateInst(int iSkillID)
    {
        if (mObjCacheList.ContainsKey(iSkillID))
        {
            // Reuses a freed slot when one exists; otherwise the pair's count rises by one.
            mObjCacheList[iSkillID].GetObject();
        }
        else
        {
            BattleSkillCache_QuePair objCache = new BattleSkillCache_QuePair(iSkillID);
            mObjCacheList.Add(iSkillID, objCache);
            objCache.GetObject();
        }
    }

    public void FreeObject(int targetObj)
    {
        // Unknown skill IDs are ignored.
        if (mObjCacheList.ContainsKey(targetObj))
            mObjCacheList[targetObj].FreeObjcet();
    }

    public void Clear()
    {
        // Each pair is reset before the map is emptied, so later CreateInst calls start fresh
        // pairs.
        foreach(KeyValuePair<int, BattleSkillCache_QuePair> pairIt in mObjCacheList)
        {
            BattleSkillCache_QuePair pSkillIndexQuePair = pairIt.Value;
            if (pSkillIndexQuePair != null)
            {
                pSkillIndexQuePair.Clear();
            }
        }
        mObjCacheList.Clear();
    }

    public int GetSkillCount(int iKey)
    {
        if (mObjCacheList.ContainsKey(iKey))
        {
            return mObjCacheList[iKey].GetCount();
        }
        return 0;
    }


    private Dictionary<int, BattleSkillCache_QuePair> mObjCacheList = new Dictionary<int, BattleSkillCache_QuePair>();

}

public class BattleSkillCache_QuePair
{

    public BattleSkillCache_QuePair(int obj)
    {
    }


    public void Clear()
    {
        mFree = 0;
        mOccupy = 0;
    }

    //获取一个OBJ，自动调整
    public void GetObject()
    {
        // Example: create, create, free leaves free 1, occupied 1, count 2; another create gives
        // free 0, occupied 2, and the count stays 2.
        if (mFree <= 0)
        {
            mOccupy ++;
        }
        else
        {
            mFree--;
            mOccupy ++;
        }
    }

    //释放一个OBJ，自动调整
    public void FreeObjcet()
    {
        // mFree rises on every call, even when mOccupy is already 0, so the count then grows by
        // one.
        mFree ++;
        if (mOccupy > 0)
        {
            mOccupy--;
        }
    }

    public int GetCount()
    {
        return mFree + mOccupy;
    }

    private int mFree = 0;
    private int mOccupy = 0;
}
