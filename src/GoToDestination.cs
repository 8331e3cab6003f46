using UnityEngine;

public class GoToDestination
{
    /// <summary>
    /// Holds the last row's mJumpUIParam. It is set before the type check, so it changes even when
    /// Go returns false for an unknown type.
    /// </summary>
    public static int mUIFlag = 0;

    /// <summary>
    /// Turns a goto table row into a lead action. Type 1 builds a Lead_GoTarget from transfer, map
    /// and activity ids; type 2 builds a Lead_OpenUI from game state, building type, UI path and
    /// activity id. Go returns LeadLogic's result, and false for a negative id or any other type.
    /// </summary>
    public static bool Go(int nGoToTabId)
    {
        //跳转表数据
        if (nGoToTabId < 0)
        {
            return false;
        }
        GotoField GotoTableLine = Table<GotoField>.GetField(nGoToTabId);
        mUIFlag = GotoTableLine.mJumpUIParam;
        if (GotoTableLine.mType == 1)
        {
            //跳转地图

            Lead_GoTarget state = new Lead_GoTarget();
            state.Init(GotoTableLine.mnTransferID, GotoTableLine.mMapID,GotoTableLine.mnActivityID);
            return Singleton<LeadLogic>.Instance().ProcessLead(state);

        }
        else if (GotoTableLine.mType == 2)
        {
            //跳转建筑
            Lead_OpenUI state = new Lead_OpenUI();
            state.Init(GotoTableLine.mGameState, GotoTableLine.mBuildType, GotoTableLine.mPathUI, GotoTableLine.mnActivityID);
            return Singleton<LeadLogic>.Instance().ProcessLead(state);
        }

        return false;
    }
}
