/*
 * Handles a click on one recruit-pool slot. It checks the ten-commander cap and looks up the
 * pooled commander's recruit cost, then either asks for confirmation through AgainToVerify or goes
 * straight to ProcRecruit, which builds a RecruitCurrencyCmd and hands it to CurrencyExProxy.
 */
using UnityEngine;

public class ComRecruitBtn : MonoBehaviour
{
    /// <summary>
    /// The value -1 means no slot is assigned, so OnClick stops after the cap check.
    /// </summary>
    public int mSlotID = -1;
    void OnClick()
    {
        if (Player.Commander.Count >= 10)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CommanderLimitCount).mStrContent);
            return;
        }
        if (mSlotID == -1)
        {
            return;
        }
        CommanderArchive CmdData = CommanderOpeater.GetRecruitPoolCommander(mSlotID);
        CommanderRecruitField cmd = Table<CommanderRecruitField>.GetField(CmdData.muCommanderType);
        uint MyMoney = Player.PlayerBase.GetCurrencyCount((CurrencyType)cmd.mCurrencyType);
        // When the balance is below the cost, no confirm dialog is shown and ProcRecruit runs at
        // once with a null sender.
        if (MyMoney < cmd.mCostMoney)
        {
            ProcRecruit(null);
        }
        else
        {
            CurrencyField NeedCurrencyData = Table<CurrencyField>.GetField(cmd.mCurrencyType);
            string verifyInfo = Table<StrDicField>.GetField((int)STRDIC_TYPE.CommanderRecruitCost).mStrContent;
            verifyInfo = string.Format(verifyInfo, cmd.mCostMoney) + NeedCurrencyData.mMoneyName;
            AgainToVerify.ShowVerifyInfo(verifyInfo, ProcRecruit, SettingMgr.PlayFlag.Play_Recruit);
        }
    }

    void ProcRecruit(GameObject go)
    {
        // The pool entry is read again by mSlotID, so the command uses the slot's data as it is
        // when the player confirms.
        CommanderArchive CmdData = CommanderOpeater.GetRecruitPoolCommander(mSlotID);
        CommanderRecruitField cmd = Table<CommanderRecruitField>.GetField(CmdData.muCommanderType);

        RecruitCurrencyCmd curCmd = new RecruitCurrencyCmd();
        curCmd.mRecruitIndex = (byte)CmdData.mIndex;
        curCmd.mCurSlot = mSlotID;
        curCmd.mCommanderTabID = CmdData.muCommanderType;

        curCmd.AddCost((CurrencyType)cmd.mCurrencyType, (uint)cmd.mCostMoney);
        CurrencyExProxy.UseCurrency(curCmd);

        AgainToVerify.CloseVerifyUI();
    }
}
