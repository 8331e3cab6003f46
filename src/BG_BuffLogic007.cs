/*
 * Lock-target buff. InitInstance copies the lock type from attribute 0 into instance parameter 0,
 * and the public GetLockType casts that stored int back to LockBuffType.
 */
using UnityEngine;
//强制锁定目标buff
public class BG_BuffLogic007 : BG_TimeBuffLogic
{
    public BG_BuffLogic007()
    {

    }

    public enum ParamIndex
    {
        INDEX_LOCK_TYPE = 0,
    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_LOCK_TARGET;
    }


    public override void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
        int iLockType = GetLockType(rBuffDesc.m_pBuffInfo);
        pInstance.SetParam((byte)ParamIndex.INDEX_LOCK_TYPE, iLockType);
    }

    /// <summary>
    /// Reads the instance rather than the configuration, so it returns what InitInstance stored.
    /// </summary>
    public LockBuffType GetLockType(BG_BuffInstance pInstance)
    {
        return (LockBuffType)((pInstance.GetParam((byte)ParamIndex.INDEX_LOCK_TYPE)));
    }

    private int GetLockType(BuffField pBuffinfo)            // true!
    {
        return pBuffinfo.mAttrList[(int)ParamIndex.INDEX_LOCK_TYPE];
    }

}
