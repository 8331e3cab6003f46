/*
 * Links a spawned point object to its MiningPoint and handles clicks on it. If the point's last
 * update is more than 1 behind server time, it asks the server again with a type 2 message;
 * otherwise it opens the detail dialog with the stored point.
 */
using UnityEngine;

public class MiningPointObj : MonoBehaviour 
{
    MiningPoint mPt = null;
    public uint GetPtID()
    {
        return mPt.mID;
    }
    public void Show(MiningPoint pt)
    {
        mPt = pt;
    }

    void OnClick()
    {
        MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>().CloseDetails();
        uint serverTime = Player.GetCurServerTime();
        if (serverTime - mPt.mLastUpdateTime > 1)
        {
            CGStarCapture msg = new CGStarCapture();
            msg.mSendType = 2;
            msg.mMiningPointID = mPt.mID;
            Player.SendMessage(msg, Player.GameSession);

            WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent);

        }else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.StarCaptureUIDir,mPt);
        }
    }
}
