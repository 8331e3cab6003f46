/*
 * Two enums code the begin/end phase and the success/error result, each as 0 or 1.
 */
using UnityEngine;


namespace Logic
{
    public enum HangLogicType
    {
        eHangLogic_Begin    = 0,
        eHangLogic_End      = 1,
    }

    public enum HangResultType
    {
        eHangResult_Suc         = 0,
        eHangResult_Err         = 1,
    }
}
