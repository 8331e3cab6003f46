/*
 * One row of the mission list. Init fills the row from a MissionField table row and chooses which
 * icons, labels, reward currency sprites and go button are visible, based on the mission type and
 * whether it is finished. Update looks up the table row every frame and recomputes the progress
 * bar from mission data, the player's ships, the player's level or a technology level. Clicking
 * the row opens its detail in the owning MissionUI, unless that click ends a drag. The reward
 * button requests completion, and the go button starts a lead that either navigates or opens
 * another UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MissionChildUI : MonoBehaviour
{
    public GameObject mMissionSprite;
    public UILabel mLableName;
    public UILabel mLableInfo;
    public GameObject mObjSprite;
    public GameObject mObjZDSprite;
    public GameObject mObjComplete;
    public GameObject mObjUnComplete;
    public GameObject mObjRewardBtn;
    public UILabel mMoneyLabel1;
    public UILabel mMoneyLabel2;
    public UILabel mMoneyLabel3;
    public UISprite mExpUISprite;
    public UILabel mExpLable;
    public GameObject mObjGoBtn;
    public UILabel mFinCount;
    public UISlider mBar;
    public UISprite mSpriteBar;
    public GameObject mSprite_12Obj;
    public List<string> mImageName = new List<string>();
    /// <summary>
    /// Indexed by currency type value. All three lists must be at least as long as mMoneyList1 and
    /// must cover every currency value the table uses.
    /// </summary>
    public List<UISprite> mMoneyList1 = new List<UISprite>();
    public List<UISprite> mMoneyList2 = new List<UISprite>();
    public List<UISprite> mMoneyList3 = new List<UISprite>();
    /// <summary>
    /// Owning list. Its DragState flag lets the end of a drag suppress the row click.
    /// </summary>
    public MissionUI muiMain;
    /// <summary>
    /// Stays -1 until Init runs, and Update skips every row whose id is not positive.
    /// </summary>
    public int mMissionID = -1;
    public string mSpritePath = string.Empty;
    public GameObject uiSelectFlag;

    public void ClearSelectFlag()
    {
        uiSelectFlag.SetActive(false);
    }

    private void Awake()
    {
        // The reward and go buttons are wired in code rather than in the inspector.
        UIEventListener.Get(mObjRewardBtn).onClick = new UIEventListener.VoidDelegate(OnClickReward);
        UIEventListener.Get(mObjGoBtn).onClick = new UIEventListener.VoidDelegate(OnClickGo);
    }

    private void OnClick()
    {
        // After a drag sets DragState, the next click is swallowed and the flag is cleared, so the
        // detail view does not open.
        if (muiMain.DragState == true)
        {
            muiMain.DragState = false;
            return;
        }
        MissionField tab = Table<MissionField>.GetField(mMissionID);
        muiMain.ShowDetail(this, tab);
        uiSelectFlag.SetActive(true);
    }

    private void OnClickReward(GameObject obj)
    {
        // Only sends a finish request for this mission id. Nothing on the row changes here.
        MissionData.SendMissionMsg(CGMission.CGMissionType.CG_MISSION_FINISH, mMissionID);
    }

    public void OnClickGo(GameObject obj)
    {
        MissionField tab = Table<MissionField>.GetField(mMissionID);

        // Type 1 navigates toward a target and type 2 opens a UI through a lead. Any other value
        // does nothing.
        if (tab.muGoToBtnType == 1)
        {
            int uiID = -1;
            // Little type 31 is checked against activity 1 and is blocked with a tip if that
            // activity is closed. Other types skip the check.
            if (tab.mLittleType[0] == 31)
            {
                uiID = 1;
            }

            if (uiID != -1 && !ActivityOpenLogic.IsOpen(uiID))
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.ActivityNotOpen).mStrContent);
                return;
            }

            // The map id stays -1 unless the little type is 8 or 22, where the parameter is the
            // map id itself, or 2, where the parameter is a MapDeploy row whose MapID is used.
            int mapID = -1;
            if (tab.mLittleType[0] == 8 || tab.mLittleType[0] == 22)
            {
                mapID = tab.mPram[0];
            }
            else if (tab.mLittleType[0] == 2)
            {
                MapDeployField tabMap = Table<MapDeployField>.GetField(tab.mPram[0]);
                mapID = tabMap.MapID;
            }

            Lead_GoTarget target = new Lead_GoTarget();
            target.Init(tab.mNavigationID, mapID);

            // The mission window closes only when the lead accepts the target.
            if (Singleton<LeadLogic>.Instance().ProcessLead(target))
            {
                MissionUI.OpenUI(false);
            }
        }
        else if (tab.muGoToBtnType == 2)
        {
            Lead_OpenUI target = new Lead_OpenUI();
            target.Init(tab.mszStateName, tab.muBuildType, tab.mszOpenUIPath);

            if (Singleton<LeadLogic>.Instance().ProcessLead(target))
            {
                MissionUI.OpenUI(false);
                // For little type 26, InviteNumExUI gets opening mode 1, and only after the lead
                // succeeded.
                if (tab.mLittleType[0] == 26)
                {
                    InviteNumExUI.mOpenType = 1;
                }
            }
        }
    }

    private void Update()
    {
        if (mMissionID <= 0)
        {
            return;
        }
        // Looking up the row every frame keeps the bar in step with live mission data.
        UpdateBar(Table<MissionField>.GetField(mMissionID));
    }

    public void Init(MissionField tab, bool bMain, sbyte bFinish)
    {
        // Every element is reset first, so a row initialised again starts from a known state.
        mMissionID = tab.mIndex;
        mObjComplete.SetActive(false);
        mObjUnComplete.SetActive(false);
        mBar.gameObject.SetActive(false);
        mExpLable.gameObject.SetActive(false);
        mMoneyLabel1.gameObject.SetActive(false);
        mMoneyLabel2.gameObject.SetActive(false);
        mMoneyLabel3.gameObject.SetActive(false);
        mObjSprite.SetActive(true);
        mObjZDSprite.SetActive(false);
        mSprite_12Obj.SetActive(true);

        mLableName.text = tab.mName;
        mLableInfo.text = tab.mSzTips;

        mMissionSprite.AddComponent<SpriteLoader>();
        mMissionSprite.GetComponent<SpriteLoader>().atlasPath = tab.mszSpritePath;
        mMissionSprite.GetComponent<SpriteLoader>().spriteName = tab.mszSpriteName;

        // The same index is used for all three lists, so they must be at least as long as
        // mMoneyList1.
        for (int i = 0; i < mMoneyList1.Count; ++i)
        {
            mMoneyList1[i].gameObject.SetActive(false);
            mMoneyList2[i].gameObject.SetActive(false);
            mMoneyList3[i].gameObject.SetActive(false);
        }

        //攻略描述   活动描述
        if (tab.mType == 3 || tab.mType == 2)
        {
            mObjSprite.gameObject.SetActive(false);
            mObjZDSprite.gameObject.SetActive(true);
        }

        // A value of 1 means finished: the complete marker shows and mSprite_12Obj hides. Any
        // other value takes the unfinished branch, which shows the bar and rewards.
        if (bFinish == 1)
        {
            mObjComplete.SetActive(true);
            mSprite_12Obj.SetActive(false);
        }

        else
        {
            mObjUnComplete.SetActive(true);
            mBar.gameObject.SetActive(true);
            mObjSprite.SetActive(false);
            mObjZDSprite.SetActive(false);
            // The go button starts hidden and is shown only when muGoToBtnType is positive.
            mObjGoBtn.SetActive(false);
            mExpUISprite.gameObject.SetActive(false);

            //攻略描述   活动描述
            if (tab.mType == 3 || tab.mType == 2)
            {
                mObjZDSprite.SetActive(true);
            }
            else
            {
                mObjSprite.SetActive(true);
            }

            //是否有跳转按钮
            if (tab.muGoToBtnType > 0)
            {
                mObjGoBtn.SetActive(true);
            }

            if (tab.mExp > 0)
            {
                mExpUISprite.gameObject.SetActive(true);
                mExpLable.gameObject.SetActive(true);
                mExpLable.text = tab.mExp + string.Empty;
            }

            // A reward slot shows when its currency type is non-negative and its count is
            // positive. The type value selects which sprite lights up. For example, mCurr[0] = 2
            // with count 500 shows "500" next to mMoneyList1[2].
            if (tab.mCurr[0] >= 0 && tab.mCurrCount[0] > 0)
            {
                mMoneyLabel1.text = tab.mCurrCount[0] + string.Empty;
                mMoneyLabel1.gameObject.SetActive(true);
                mMoneyList1[(int)tab.mCurr[0]].gameObject.SetActive(true);
            }

            if (tab.mCurr[1] >= 0 && tab.mCurrCount[1] > 0)
            {
                mMoneyLabel2.text = tab.mCurrCount[1] + string.Empty;
                mMoneyLabel2.gameObject.SetActive(true);
                mMoneyList2[(int)tab.mCurr[1]].gameObject.SetActive(true);
            }

            if (tab.mCurr[2] >= 0 && tab.mCurrCount[2] > 0)
            {
                mMoneyLabel3.text = tab.mCurrCount[2] + string.Empty;
                mMoneyLabel3.gameObject.SetActive(true);
                mMoneyList3[(int)tab.mCurr[2]].gameObject.SetActive(true);
            }


        }
    }

    private void UpdateBar(MissionField tab)
    {
        // A row whose mission was just handed in lives on until its destroy at the end of the frame.
        if (tab == null || MissionData.GetMissionByID((ushort)tab.mIndex) == null)
        {
            return;
        }

        // The target is the first parameter count. The current value starts from the mission's
        // stored parameter, and some types replace it below.
        int mMaxProgress = tab.mPramCount[0];
        int nCurProgress = (int)MissionData.GetMissionByID((ushort)tab.mIndex).m_Pram[0];

        // Type 18 raises progress to the highest mShipLevel among the player's ships whose
        // original type matches the parameter. Progress never drops below the stored value.
        if (tab.mLittleType[0] == 18)
        {
            foreach (ShipArchive archive in Player.Ships)
            {
                if ((long)archive.GetOrgType() == tab.mPram[0])
                {
                    LeadShipField leadShipField = Table<LeadShipField>.GetField(archive.muShipType);

                    if (leadShipField.mShipLevel > nCurProgress)
                    {
                        nCurProgress = leadShipField.mShipLevel;
                    }
                }
            }
        }
        else if (tab.mLittleType[0] == 16)
        {
            // Type 16 consults ships only once the stored value exceeds 1. It then takes the
            // highest mCurStageLv of matching ships in the same way.
            if (nCurProgress > 1)
            {
                foreach (ShipArchive archive in Player.Ships)
                {
                    if ((long)archive.GetOrgType() == tab.mPram[0])
                    {
                        LeadShipField leadShipField = Table<LeadShipField>.GetField(archive.muShipType);

                        if (leadShipField.mCurStageLv > nCurProgress)
                        {
                            nCurProgress = leadShipField.mCurStageLv;
                        }
                    }
                }
            }
        }
        else if (tab.mLittleType[0] == 4)
        {
            // Type 4 uses the player's current level directly.
            nCurProgress = Player.PlayerBase.muLevel;
        }
        else if (tab.mLittleType[0] == 19)
        {
            // Type 19 uses the technology level when that technology exists, and otherwise keeps
            // the stored value.
            TechnologyArchive technology = HomeData.GetTechnologyArchive(tab.mPram[0]);
            if (technology != null)
            {
                nCurProgress = (int)technology.muTechnologyLevel;
            }
        }

        // The 0.1 factors cancel, so the ratio is current divided by max. For example, 3 of 5
        // gives 0.6 and the label "3/5". A max of 0 yields a non-finite float.
        float fSpriteBarRatio = (nCurProgress * 0.1f) / (mMaxProgress * 0.1f);
        mSpriteBar.fillAmount = fSpriteBarRatio;
        mFinCount.text = nCurProgress + "/" + mMaxProgress;
    }

    /// <summary>
    /// Coroutine that loads one sprite from an atlas keyed "dir:name", then assigns it, sizes it
    /// pixel-perfect and shows it. It has to be run through StartCoroutine.
    /// </summary>
    private IEnumerator LaodSpeite(UISprite sprite, string strdir, string imageName)
    {
        string[] str = new string[]{
			strdir + ":" + imageName
		};

        AtlasLoader assetLoader = new AtlasLoader();
        // Waits for the atlas load to finish before assigning the atlas and sprite name.
        yield return StartCoroutine(assetLoader.Load(str));
        sprite.atlas = assetLoader.GetSprite(strdir);
        sprite.spriteName = imageName;
        sprite.MakePixelPerfect();
        sprite.gameObject.SetActive(true);
    }
}
