/// <summary>
/// Handles time-based buffs. For buffs marked as stacking, AddBuff always adds a fresh instance
/// taken from the cache. For other buffs it first looks for an instance with the same ID on the
/// body and only refreshes its time. Subclasses set up new instances through InitInstance.
/// </summary>
public class BG_TimeBuffLogic : BG_BuffLogic
{
    public BG_TimeBuffLogic()
    {
    }

    public override BuffBaseType GetBaseType()
    {
        return BuffBaseType.BUFF_TIME;
    }

    public virtual bool OnEventActive(BG_BuffInstance rBuffInstance,
                                      BG_CharacterBody pAttacker, BG_CharacterBody pTarget, BG_EffectResult pResult)
    {
        return true;
    }

    public override BG_BuffInstance AddBuff(BG_CharacterBody pBody, BG_BuffCache pBuffCache,
                                            BG_BuffDescribe rBuffDesc)
    {
        // An invalid description adds nothing and returns null.
        if (rBuffDesc.IsValid() == false)
        {
            return null;
        }

        BG_BuffInstance newInst = null;
        //是否可叠加
        if (rBuffDesc.m_pBuffInfo.mbOverLay == true)
        {
            //可叠加，直接Add
            newInst = this.GetBuffInstance(pBuffCache);
            // The cache may return no instance; then nothing is added and null is returned.
            if (newInst != null)
            {
                newInst.Init(rBuffDesc);

                InitInstance(newInst, rBuffDesc);

                pBody.GetBuffList().Add(newInst);
            }
        }
        else
        {
            //先从玩家身上查找是否存在相同的Buff, 若存在同id的Buff, 只时间重置
            BG_CharBuffList buffList = pBody.GetBuffList();

            bool bExistInPlayer = false;
            // The first instance with a matching ID is used; Init and InitInstance are not run
            // again for it.
            foreach (BG_BuffInstance buffInst in buffList.BuffList)
            {
                if (buffInst.GetBuffID() == rBuffDesc.m_BuffID)
                {
                    newInst = buffInst;
                    bExistInPlayer = true;
                    break;
                }
            }

            if (!bExistInPlayer)
            {
                newInst = this.GetBuffInstance(pBuffCache);
                if (newInst != null)
                {
                    newInst.Init(rBuffDesc);

                    InitInstance(newInst, rBuffDesc);

                    pBody.GetBuffList().Add(newInst);
                }
            }
            else
            {
                if (newInst != null)
                {
                    newInst.UpdateTime(rBuffDesc.m_Time);
                }
            }
        }
        return newInst;
    }

    /// <summary>
    /// Called after Init and before the instance joins the body's buff list; it does nothing here.
    /// </summary>
    public virtual void InitInstance(BG_BuffInstance pInstance, BG_BuffDescribe rBuffDesc)
    {
    }
}
