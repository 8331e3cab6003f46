/*
 * Confirms a formation and starts the battle. In pure-dispose mode it saves at once; otherwise it
 * shows a wait message and a curtain, and the curtain callback marks a battle in progress and then
 * saves.
 */
using UnityEngine;

public class TeamConfirm : MonoBehaviour
{
    public Formation mForm;

    public int specialMapID = 3500;

    public void OnClick()
    {
        if (BattleDispose.PureDispose)
        {
            Save();
            return;
        }

        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent, 0f, false,
            WaitUpdateType.Normal);
        Curtain.ShowCurtain(CurtainReady);
    }

    private void AgainConfirmed(GameObject go)
    {
        AgainToVerify.CloseVerifyUI();
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent, 0f, false,
            WaitUpdateType.Normal);
        Curtain.ShowCurtain(CurtainReady);
    }

    private void CurtainReady()
    {
        BattlePlayer.IsBattleing = true;
        Save();
    }


    private void Save()
    {
        // The team is copied into an array of the maximum fighting size, so Team.Length must not
        // exceed it.
        uint[] array = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        for (int index = 0; index < mForm.Team.Length; ++index)
        {
            array[index] = mForm.Team[index];
        }
        // The form is saved before the battle command check, so it is stored even when no command
        // exists. The player's team and main-ship index are updated only when a command exists.
        mForm.SaveForm();
        var battleCmd = BattleDelegate.GetBattleCmd();
        if (battleCmd == null)
        {
            return;
        }
        Player.Team.Troop = array;
        Player.Team.mMainShipIndex = (byte) mForm.MainShipPos;
        BattleDelegate.OnBattleReady();
    }
}
