/*
 * On click, closes the details tip and requests the mining point the player has captured, but only
 * if that point is on the star currently targeted. A point ID of uint.MaxValue means nothing is
 * captured. A point on another star gives a tip naming that star instead of a request.
 */
using UnityEngine;

public class StarCaptureMainUISelfPt : MonoBehaviour
{
    void OnClick()
    {
        MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>().CloseDetails();

        uint mMiningPointID = Player.PlayerBase.mCapture.GetCapturedMining();
        if (mMiningPointID == uint.MaxValue)
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureJumpNoArea).mStrContent;
            CommonTip.PushMsg(str);

            return;
        }
        
        MiningPointField miningPointField = Table<MiningPointField>.GetField(mMiningPointID);
        if (Player.TargetID != miningPointField.mMiningStarID)
        {
            string tip = Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureSelfOtherStar).mStrContent;
            MapDeployField mapDeployField = Table<MapDeployField>.GetField(miningPointField.mMiningStarID);
            string str = string.Format(tip, mapDeployField.DeployName);

            CommonTip.PushMsg(str);
            return;

        }
        // The request carries the point ID, and a waiting indicator is shown after sending.
        CGStarCapture cgStarCapture = new CGStarCapture();
        cgStarCapture.mSendType = (byte)CGStarCapture.MsgSendType.ReqPoint;
        cgStarCapture.mMiningPointID = mMiningPointID;
        Player.SendMessage(cgStarCapture, Player.GameSession);
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent);
    }

}
