/*
 * On another player's home, a click opens that player's PVP team info when they have arena data,
 * with a tip shown once per run; otherwise it shows a notice.
 */
using UnityEngine;

public class BattleLearnFromScript : MonoBehaviour
{
    static bool mIsShowTips = false;

    void OnClick()
    {
        if (!HomeDataSource.IsInSelfHome())
        {
            ArenaStruct arenData = OtherPlayer.ArenaData;
            // A GUID above 0 counts as having arena data.
            if (arenData.mGUID > 0)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.PvpTeamInfoUI, 104);
                if (!mIsShowTips)
                {
                    mIsShowTips = true;
                    CommonTip.PushMsg(STRDIC_TYPE.FriendPK_NoLoseTip);
                }
            }
            else
            {
                CommonTip.PushMsg(STRDIC_TYPE.BattleLearnFromNoArenaData);
            }
        }
    }
}
