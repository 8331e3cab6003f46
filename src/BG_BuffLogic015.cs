/*
 * One-shot buff type that only reports the logic ID eBUFFLGC_ONCE_PRO and keeps all other
 * behaviour inherited.
 */
using UnityEngine;
//一次性技能效果，加上战斗判断

public class BG_BuffLogic015 : BG_OnceBuffLogic
{

    public BG_BuffLogic015()
    {

    }

    public override BuffLogicType GetLogicID()
    {
        return BuffLogicType.eBUFFLGC_ONCE_PRO;
    }
}
