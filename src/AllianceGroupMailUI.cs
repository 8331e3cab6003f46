/*
 * Lets the player send one message to the whole alliance for a configured token cost. OnEnable
 * reads the cost and shows it. Sending non-empty text opens a confirmation, and its callback
 * spends the tokens. Only when the currency exchange reports success is the prefixed text sent and
 * the panel closed and cleared.
 */
using UnityEngine;

public class AllianceGroupMailUI : MonoBehaviour
{
    public UILabel uiNeedMoneyCount;
    public UILabel uiMailText;
    public GameObject uiMailSend;
    public GameObject uiClose;

    /// <summary>
    /// Token cost read in OnEnable. The confirmation text and the actual charge both use it, so
    /// within one opening they always show the same amount.
    /// </summary>
    uint mCostNum;

    void Start()
    {
        UIEventListener.Get(uiMailSend).onClick = OnMailSend;
        UIEventListener.Get(uiClose).onClick = OnMailClose;
    }

    void OnEnable()
    {
        mCostNum = GameConfigField.GetValue(GameConfigKeys.AllianceGroupMailCost);
        uiNeedMoneyCount.text = mCostNum.ToString();
    }

    void OnMailSend(GameObject obj)
    {
        // Empty text returns before any cost prompt, so nothing is charged for an empty mail.
        if (System.String.IsNullOrEmpty(uiMailText.text))
            return;

        string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.AllianceGroupMailTip).mStrContent;
        // The table string carries a format placeholder that is filled with the cost.
        str = string.Format(str, mCostNum);
        AgainToVerify.ShowVerifyInfo(str, ProckUseMoneyEnsure, SettingMgr.PlayFlag.Play_AllianceGroupMail);
    }

    void ProckUseMoneyEnsure(GameObject go)
    {
        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_ALLIANCE_GROUP_MAIL);
        // Only a success callback is given. The mail is sent from OnExChangeOk, so it goes out
        // only after the tokens have been taken.
        cmd.SetArgs(OnExChangeOk, null);
        cmd.AddCost(CurrencyType.TOKEN, mCostNum);
        CurrencyExProxy.UseCurrency(cmd);
        AgainToVerify.CloseVerifyUI();
    }
    void OnExChangeOk(CommonCurrencyCmd cmd)
    {
        gameObject.SetActive(false);
        // The table prefix is prepended to the typed text before sending.
        string content = StrDicField.GetStr(STRDIC_TYPE.AllianceGroupMailPreFix) + uiMailText.text;
        AllianceMsg.GroupMailMsg(content);
        uiMailText.text = string.Empty;
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_ALLIANCE_GROUP_MAIL);
    }
    void OnMailClose(GameObject obj)
    {
        gameObject.SetActive(false);
        uiMailText.text = string.Empty;
    }

    void OnClick()
    {
        gameObject.SetActive(false);
        uiMailText.text = string.Empty;
    }
}
