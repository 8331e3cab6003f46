/*
 * One-click delete button: checks at start that the mail list is assigned, then asks it to delete
 * mail on each click.
 */
using UnityEngine;

public class MailListUIDelOnekey : MonoBehaviour {

    public MailListUI uiMainUI;

    void Start()
    {
        if (null == uiMainUI) 
        {
            Debug.LogError("[MailListUIDelOnekey][Start] main ui is null.");
        }
    }

    void OnClick()
    {
        uiMainUI.DeleteOneKey();
    }
}
