/*
 * Tab button that switches the mail list to system mail on click, after checking at start that the
 * list is assigned.
 */
using UnityEngine;

public class MailListUISystem : MonoBehaviour
{
    public MailListUI uiMainUI;

    void Start()
    {
        if (null == uiMainUI)
        {
            Debug.LogError("[MailListUISystem][Start] main ui is null.");
        }
    }
    void OnClick()
    {
        uiMainUI.ShowSysMailList();
    }
}
