/*
 * Close button for the system-mail reader: logs an error at start if the reader is unassigned and
 * forwards clicks to its Close, which reopens the system list.
 */
using UnityEngine;

public class SysMailReadUIClose : MonoBehaviour {

    public SysMailReadUI uiReadUI;

    void Start()
    {
        if (null == uiReadUI)
        {
            Debug.LogError("[SysMailReadUIClose][Start] read main ui is null. ");
            return;
        }
    }
    void OnClick()
    {
        uiReadUI.Close();
    }
}
