/*
 * Tab button that switches the mail list to player mail on click, after checking at start that the
 * list is assigned.
 */
using UnityEngine;

public class MailListUIPlayer : MonoBehaviour {
    public MailListUI uiMainUI;

    void Start()
    {
        if (null == uiMainUI) 
        {
            Debug.LogError("[MailListUIPlayer][Start] main ui is null.");
        }
    }
    void OnClick()
    {
        uiMainUI.ShowPlayerMailList();
    }
}
