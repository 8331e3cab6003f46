/*
 * Close button for the mail list: logs an error at start if no list is assigned and forwards each
 * click to the list's back-close check.
 */
using UnityEngine;

public class MailListUIClose : MonoBehaviour {

    public MailListUI uiMailListUI;

    void Start()
    {
        if (null == uiMailListUI)
        {
            Debug.LogError("[MailListUIClose][Start] main ui is null. ");
        }
    }
    void OnClick()
    {
        uiMailListUI.CheckBackClose();
    }
}
