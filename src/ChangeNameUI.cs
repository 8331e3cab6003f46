/*
 * Runs a rename dialog whose server request is supplied by the caller. Show stores the callback
 * and opens the dialog. The confirm button checks the typed name locally and passes it to that
 * callback. The static ChangeNameSucess or ChangeNameFailed closes the wait overlay when the
 * result arrives. The pending name waits in a static field between the confirm click and
 * ChangeNameSucess, which applies it to the player and updates the rename item count.
 */
using UnityEngine;

public class ChangeNameUI : MonoBehaviour
{
    private static ChangeNameCall mCallBack = null;
    private static string mNewName = string.Empty;
    public GameObject ConfirmBtn;
    public GameObject ExitBtn;
    public UIInput InputArea;

    public delegate void ChangeNameCall(string newName);

    public static bool Show(ChangeNameCall useChangeNameItem)
    {
        mCallBack = useChangeNameItem;
        UIMgr.GetInstence().ShowUI(PathConfig.ChangeNameUI);
        // Returns false on every call.
        return false;
    }

    public static void ChangeNameSucess()
    {
        WaitUpdate.CloseWaitUpdate();
        // mNewName is whatever the last confirm click stored, so success applies that name rather
        // than one from the server.
        Player.PlayerBase.mszName = mNewName;

        //消除改名卡
        uint ChangeNameItemID = GameConfigField.GetValue(GameConfigKeys.ChangeNameItemID);
        ItemOperate.ModifyItemNum(ChangeNameItemID, 1);
        PackageMainUI.FlushItem();
        EventMgr.FireEvent(EventEnum.ChangeNameSucess);
        UIMgr.GetInstence().HideUI(PathConfig.ChangeNameUI);
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ChangeNameSucess));
    }

    public static void ChangeNameFailed()
    {
        WaitUpdate.CloseWaitUpdate();
        CommonTip.PushMsg(STRDIC_TYPE.ChangeNameFailed);
    }

    // Use this for initialization
    private void Start()
    {
        UIEventListener.Get(ConfirmBtn).onClick = OnConfirmBtnClick;
        UIEventListener.Get(ExitBtn).onClick = OnExitBtnClick;
    }

    private void OnConfirmBtnClick(GameObject go)
    {
        string newName = InputArea.text;
        if (string.IsNullOrEmpty(newName))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.RoleNameEmpty).mStrContent);
            return;
        }
        // Names over 12 characters only log an error; the player sees no tip.
        if (newName.Length > 12)
        {
            Debug.LogError("角色名称长度错误!");
            return;
        }
        //不让输入空格
        if (!SensitiveStrHelp.CheckNameSpeSymbol(newName))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.SensitiveName).mStrContent);
            return;
        }

        //不让输入敏感词
        if (!SensitiveStrHelp.CheckStr(newName))
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.SensitiveName).mStrContent);
            return;
        }

        // The overlay is shown before the callback runs; both result handlers close it.
        WaitUpdate.ShowWaitUpdate(StrDicField.GetStr(STRDIC_TYPE.ChangeNameConfirm), 0, false, WaitUpdateType.Normal);

        // The name is stored before the callback so ChangeNameSucess has it even if the result
        // comes back during the callback.
        mNewName = newName;
        mCallBack(newName);
    }

    private void OnExitBtnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.ChangeNameUI);
    }
}
