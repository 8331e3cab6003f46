/*
 * Delete button on a system-mail row: logs an error at start if its row is unassigned and forwards
 * clicks to the row's DelMail, which may prompt first.
 */
using UnityEngine;

public class MailListUIMailSysTempleteDel : MonoBehaviour {

    public MailListUIMailSysTemplete uiMailMainUI;

    #region Mono

    void Start()
    {
        if (null == uiMailMainUI)
        {
            Debug.LogError("[MailListUIMailPlayerTempleteDel][Start] main ui is null.");
        }
	}
    #endregion

    void OnClick()
    {
        uiMailMainUI.DelMail();
    }
}
