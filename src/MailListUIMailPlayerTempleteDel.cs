/*
 * Delete button on a player-mail row: logs an error at start if its row is unassigned, then asks
 * the row to delete its mail on each click.
 */
using UnityEngine;

public class MailListUIMailPlayerTempleteDel : MonoBehaviour {
    public MailListUIMailPlayerTemplete uiMailMainUI;
    #region Mono

	void Start () {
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
