/*
 * One push switch row: an open/close checkbox pair bound either to a server toggle or to a device
 * push tag, chosen by the JPushItem flag that SetInfo sets.
 */
using UnityEngine;

public class SetUI_PushPanel_Item : MonoBehaviour {

    public UICheckbox open;
    public UICheckbox close;
    public UILabel des;
    public bool JPushItem;

    private SettingMgr.SvrToggleType mSvrType;
    private JPushTagType mPushType;
	// Use this for initialization
	void Start () {
        close.onStateChange += OnClose;
        open.onStateChange += OnOpen;	
	}

    public void SetInfo(int aiDesId, int aiPushToggleId)
    {
        // The two-argument form always binds to a server toggle.
        SetInfo(aiDesId, aiPushToggleId, false);
    }

    public void SetInfo(int aiDesId, int aiPushToggleId,bool bJPushItem)
    {
        des.text = Table<StrDicField>.GetField(aiDesId).mStrContent;
        JPushItem = bJPushItem;
        if (bJPushItem)
        {
            // The same integer is cast to JPushTagType or to SvrToggleType, depending on the flag.
            mPushType = (JPushTagType)aiPushToggleId;
            open.isChecked = SettingMgr.IsPushOpen((JPushTagType)aiPushToggleId);
            close.isChecked = !SettingMgr.IsPushOpen((JPushTagType)aiPushToggleId);
        }
        else {
            mSvrType = (SettingMgr.SvrToggleType)aiPushToggleId;
            open.isChecked = SettingMgr.GetSvrToggle(mSvrType);
            close.isChecked = !SettingMgr.GetSvrToggle(mSvrType);
        }
    }

    void OnClose(bool abCheck)
    {
        // Only the checkbox that becomes checked writes the setting, so its partner's uncheck
        // event does nothing.
        if(!abCheck)
            return;

        if (JPushItem)
        {
            SettingMgr.SetPushState(mPushType, false);
        }
        else {
            SettingMgr.SetSvrToggle(mSvrType, false);
        }
    }

    void OnOpen(bool abCheck)
    {
        if (!abCheck)
            return;

        if (JPushItem)
        {
            SettingMgr.SetPushState(mPushType, true);
        }
        else
        {
            SettingMgr.SetSvrToggle(mSvrType, true);
        }
    }
}
