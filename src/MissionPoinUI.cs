/*
 * Shows the next milestone reward for the mission page the caller passes, and lets the player
 * claim it. Init reads the claimed stage and the progress count for that page. It finds the table
 * row one stage past the claimed stage, fills in the name and currency amounts, and arms the claim
 * button only when progress has reached that row's end point. OnClickReward then sends the claim
 * with the stored row index, refreshes the parent MissionUI's badge and hides the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using static CGMission;

public class MissionPoinUI : MonoBehaviour
{
    public GameObject mRewardObj;
    public UISprite mSpriteBtn;
    public GameObject mExitBtn;
    public UILabel mNameLabel;
    public UILabel mTipsLabel;
    public List<UISprite> mCurrSprite = new List<UISprite>();
    public List<UILabel> mCurrLabel = new List<UILabel>();

    //奖励名字在UI中的位置
    public List<float> mPosXList = new List<float>();
    /// <summary>
    /// Index of the row that can be claimed right now, or -1 when there is none. Init sets it only
    /// when the reward is reachable; claiming or exiting resets it, so a later click does nothing
    /// until Init runs again.
    /// </summary>
    private int mTabID = -1;

    private void Start()
    {
        UIEventListener.Get(mRewardObj).onClick = OnClickReward;
        UIEventListener.Get(mExitBtn).onClick = OnClickExit;
    }

    private void OnClickExit(GameObject obj)
    {
        gameObject.SetActive(false);
        mTabID = -1;
    }

	private void OnClickReward(GameObject obj)
	{
		if (mTabID == -1)
		{
			return;
		}
        string strTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ArenaDrawReward).mStrContent;
        CommonTip.PushMsg(strTips);
		// The row index set by Init goes to the server; it is cleared right after, so a second
		// click on the same popup is ignored.
		MissionData.SendMissionMsg(CGMissionType.CG_MISSION_POINT, mTabID);
		mTabID = -1;
		//刷新完成数量
	    transform.parent.gameObject.GetComponent<MissionUI>().UpdateMissionPointCount();
		gameObject.SetActive(false);
	}

    public void Init(MissionUI.MISSION_PAGE type)
    {
		// The 255 start value is never used, because any page other than MAIN or DAILY returns
		// before it is read.
		byte uMissonStage = 255;
        int uMissionCount = 0;
        if (type == MissionUI.MISSION_PAGE.MAIN)
        {
			uMissonStage = (byte)Player.PlayerBase.GetPlayerParam(GameMD.MD_MISSIONPOIN_MAIN_COUNT.mIndex, GameMD.MD_MISSIONPOIN_MAIN_COUNT.mStart, GameMD.MD_MISSIONPOIN_MAIN_COUNT.mLen);
			uMissionCount = MissionData.DoMissionFinishCount();
        }
		else if (type == MissionUI.MISSION_PAGE.DAILY)
		{
			uMissonStage = (byte)Player.PlayerBase.GetPlayerParam(GameMD.MD_MISSIONPOIN_LOOP_COUNT.mIndex, GameMD.MD_MISSIONPOIN_LOOP_COUNT.mStart, GameMD.MD_MISSIONPOIN_LOOP_COUNT.mLen);
			uMissionCount = Player.PlayerBase.GetPlayerParam(GameMD.MD_LOOP_MISSION_COUNT.mIndex, GameMD.MD_LOOP_MISSION_COUNT.mStart, GameMD.MD_LOOP_MISSION_COUNT.mLen);
		}
		else
		{
			return;
		}
		
		// The player value holds the last claimed stage, so GetTabByStage looks for the stage
		// after it; with no such row, the popup stays as it was.
		MissionPoinField currTab = GetTabByStage(type, uMissonStage);
		if (currTab == null)
		{
			return;
		}
        mTipsLabel.text = currTab.mName;

        bool bCanReward = false;
        if (uMissionCount >= currTab.mEndPoin)
        {
            bCanReward = true;
            mTabID = currTab.mIndex;
        }

        mRewardObj.GetComponent<BoxCollider>().enabled = bCanReward;
        GameTool.SetImgGray(mSpriteBtn, !bCanReward);

        int nShowCount = 0;
        // Walks the four currency slots. Shown slots are packed left in order. For example,
        // amounts {0, 50, 0, 10} put slot 1 at mPosXList[0] and slot 3 at mPosXList[1], and hide
        // the parents of slots 0 and 2.
        for (int i = 0; i <= 3; i++)
        {
            bool bShow = false;
            if (currTab.mCurrCount[i] > 0)
            {
                bShow = true;
                mCurrLabel[i].text = "" + currTab.mCurrCount[i];
                Vector3 vec = mCurrSprite[i].gameObject.transform.parent.transform.localPosition;
                vec.x = mPosXList[nShowCount];
                mCurrSprite[i].gameObject.transform.parent.transform.localPosition = vec;
                nShowCount++;
                SpriteLoader loader = mCurrSprite[i].gameObject.AddComponent<SpriteLoader>();
                loader.atlasPath = CurrencyField.GetMoneyIconAssetPath(false, i);
                loader.spriteName = CurrencyField.GetMoneyIconImgName(false, i);
            	mCurrSprite[i].gameObject.SetActive(true);
            }

            mCurrSprite[i].gameObject.transform.parent.gameObject.SetActive(bShow);
        }
        gameObject.SetActive(true);
        if(gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

	private MissionPoinField GetTabByStage(MissionUI.MISSION_PAGE type, byte uCurrStage)
	{
		foreach (MissionPoinField tab in Table<MissionPoinField>.GetElemAt())
		{
			// uCurrStage + 1 is computed as an int, so a stage of 255 looks for 256 rather than
			// wrapping to 0.
			if (tab.mType == (int)type && tab.mStage == uCurrStage + 1)
			{
				return tab;
			}
		}
		return null;
	}

    private void OnClick()
    {
        gameObject.SetActive(false);
    }

}
