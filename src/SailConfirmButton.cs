/*
 * Forwards a click to the linked SailConfirm's ConfirmSail. It logs an error instead, both at
 * startup and on click, when no dialog is assigned.
 */
using UnityEngine;


/// <summary>
/// 航行到一个目标时的 确定 按钮
/// </summary>
public class SailConfirmButton : MonoBehaviour
{
    public SailConfirm mSC;

    void Start()
    {
        if (mSC == null)
        {
            Debug.LogError("{SailConfirmButton}.{Start}.{SailConfirm mSC = null}");
        }
    }

    void OnClick()
    {
        if (mSC == null)
        {
            Debug.LogError("{SailConfirmButton}.{OnClick}.{SailConfirm mSC = null}");
        }
        else
        {
            mSC.ConfirmSail();
        }
    }
}
