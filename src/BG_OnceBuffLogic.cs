/*
 * Buff logic of the once base type. AddBuff takes an instance from the buff cache, initialises it,
 * copies the first two attributes of the buff info into its params, and appends it to the body's
 * buff list. The refix type and value are read back from params 0 and 1.
 */
using UnityEngine;

public class BG_OnceBuffLogic : BG_BuffLogic
{
    protected enum ParamIndex
    {
        eINDEX_REFIX_TYPE = 0,
        eINDEX_N_TARGET = 0,
        eINDEX_REFIX_VALUE = 1,
    }

    public BG_OnceBuffLogic()
    {
    }

    public override BuffBaseType GetBaseType()
    {
        return BuffBaseType.BUFF_ONCE;
    }

    public override BG_BuffInstance AddBuff(BG_CharacterBody pBody, BG_BuffCache pBuffCache, BG_BuffDescribe rBuffDesc)
    {
        // If the cache gives no instance, nothing is added and null is returned.
        BG_BuffInstance buffInstance = this.GetBuffInstance(pBuffCache);
        if (buffInstance != null)
        {
            buffInstance.Init(rBuffDesc);
            this.InitInstance(buffInstance, rBuffDesc);
            pBody.GetBuffList().Add(buffInstance);
        }
        return buffInstance;
    }

    public virtual void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
        pInstance.SetParam(0, rBuffDesc.m_pBuffInfo.mAttrList[0]);
        pInstance.SetParam(1, rBuffDesc.m_pBuffInfo.mAttrList[1]);
    }

    public override int GetRefixValue(BG_BuffInstance rBuffInstance)
    {
        return rBuffInstance.GetParam(1);
    }

    public override int GetRefixType(BG_BuffInstance rBuffInstance)
    {
        return rBuffInstance.GetParam(0);
    }
}
