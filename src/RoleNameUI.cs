/*
 * Name entry for the new character. On OK it validates the input, disables the button, sends a
 * rename request and shows a wait popup. The static ResetNameSucc and ResetNameFaile are called
 * with the server's answer. Success stores the sent name on the player, fires ChangeNameSucess,
 * hides the rename UI and sends a story update; failure re-enables the button through Flush.
 */
using UnityEngine;

public class RoleNameUI : MonoBehaviour
{
    public GameObject OKBtn;
    public UIInput NameInput;

    /// <summary>
    /// Static so the static success handler can read the name that was sent.
    /// </summary>
    private static string mszNewName = string.Empty;
    
    void Start()
    {
        UIEventListener.Get(OKBtn).onClick = OnOK;
    }

    void OnEnable()
    {
        NameInput.text = string.Empty;
        // Paired with RecoverListener in OnDisable, so game input is held while the form is
        // visible.
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    void OnOK(GameObject obj)
    {
        // The disabled collider marks a request in flight, so repeat clicks are ignored until
        // Flush.
        if (!OKBtn.collider.enabled)
        {
            return;
        }

        if (string.IsNullOrEmpty(NameInput.text))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.RoleNameEmpty).mStrContent);
            return;
        }
        // A name over 12 characters is only logged, and the player sees no tip.
        if (NameInput.text.Length > 12)
        {
            Debug.LogError("角色名称长度错误!");
            return;
        }

        // The special-symbol check and the sensitive-word check both show the same SensitiveName
        // tip.
        if (SensitiveStrHelp.CheckNameSpeSymbol(NameInput.text) == false)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.SensitiveName).mStrContent);
            return;
        }

        if (SensitiveStrHelp.CheckStr(NameInput.text) == false)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.SensitiveName).mStrContent);
            return;
        }
        OKBtn.collider.enabled = false;

        mszNewName = NameInput.text;
        Player.SendMessage(new CGReqResetName() { szName = mszNewName });
        PlatformUtil.TrackEvent("Tutorial", "0");
        
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.RequireData), 0f);
    }

    public void Flush()
    {
        OKBtn.collider.enabled = true;
    }

    public static void ResetNameSucc()
    {
        WaitUpdate.CloseWaitUpdate();

        Player.PlayerBase.mszName = mszNewName;
        Player.PlayerBase.m_bResetName = 1;
        EventMgr.FireEvent(EventEnum.ChangeNameSucess);        

        UIMgr.GetInstence().HideUI(PathConfig.NewResetNameUI);
        Player.SendMessage(new CSUpDateStory() { StoryID = Player.PlayerBase.mnStoryID }, Player.GameSession);
    }
    public static void ResetNameFaile()
    {
        WaitUpdate.CloseWaitUpdate();

        GameObject uiObj = UIMgr.GetInstence().GetUIObject(PathConfig.NewResetNameUI);
        if (null != uiObj)
        {
            uiObj.GetComponent<RoleNameUI>().Flush();
        }
    }
}
