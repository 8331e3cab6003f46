/*
 * Fills and drives the battle result panel. Each time the object is enabled, it resets every
 * widget to its saved default. It then shows a win or loss view chosen by the battle logic type:
 * cross-server 1v1, world cup or star resource event. Each view records the widgets it turned on
 * in CurPanelItems, which the cost button hides and restores while the battle statistics list is
 * open. ClearUI restores the local positions captured in Awake, so the column shift used in
 * non-primary world cup rounds does not carry over into the next show. The finish and replay
 * buttons both go through Curtain.ShowCurtain, and the end-of-battle cleanup runs in CurtainReady.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PlayerFightEndUIMain : MonoBehaviour
{
    public GameObject uiWin;
    public GameObject uiFailed;
    public GameObject uiFightCostBtn;
    public GameObject uiOverBtn;
    public GameObject uiReplayBtn;
    /// <summary>
    /// Hidden while the statistics list is open and shown again when it closes; see SetCostBtn.
    /// </summary>
    public GameObject mWinUIChild1;
    public GameObject mWinUIChild2;

    public UILabel uiMyBattleForce;
    public UILabel uiEnemyBattleForce;
    public UILabel uiFailTips;
    public UILabel uiWinTips;
    public UILabel mName;
    public UILabel mEnemyName;

    public GameObject mSelfBattleForceName;
    public GameObject mEnemyBattleForceName;

    //战绩面板
    public UISprite mWorldReSprite;

    public UILabel mWorldReLabel;
    public UILabel mWorldJJCLabel;
    public UILabel mWorldSenoreLa;

    public UILabel mSelfDamage;
    public UILabel mEnemyDamage;

    public ItemSlot spacePVPAward;

    /// <summary>
    /// Win or loss widgets added to CurPanelItems, so they are hidden together with the rest of the
    /// result while the statistics list is shown.
    /// </summary>
    public GameObject[] winItems;
    public GameObject[] loseItems;

    /// <summary>
    /// Parallel slot lists: entry i of the icon list and entry i of the count list form one reward
    /// slot, and the reward loops fill them in order from slot 0.
    /// </summary>
    public List<UISprite> uiListMoneyIcon = new List<UISprite>();
    public List<UILabel> uiListMineyCount = new List<UILabel>();

    //胜负界面调整
    public float mNameX = -270f;
    /// <summary>
    /// mNameX, mBatEffX and mDamageX are the local x positions used by the non-primary world cup
    /// layout; ClearUI moves the widgets back on the next enable.
    /// </summary>
    public float mBatEffX = -110f;
    public float mDamageX = 190f;

    /// <summary>
    /// Statistics list object handed back through ShowLostCallBack; OnDestroy hides the list only
    /// when this has been set.
    /// </summary>
    private GameObject mLostList = null;
    private bool showLostList = false;
    /// <summary>
    /// Widgets turned on by the current result view; ClearUI empties it, and HideCurrentPanel and
    /// ShowCurrentPanel toggle it as a group.
    /// </summary>
    public List<GameObject> CurPanelItems = new List<GameObject>();
    /// <summary>
    /// Label keys placed on the cost button: normalID while the result is shown, returnID while the
    /// statistics list is open.
    /// </summary>
    public int normalID = 10200;
    public int returnID = 11080;

    /// <summary>
    /// Default local positions captured once in Awake and restored by ClearUI.
    /// </summary>
    private Vector3 mNamePos;
    private Vector3 mEnemyNamePos;
    private Vector3 mMyBattleForcePos;
    private Vector3 mEnemyBattleForcePos;
    private Vector3 mSelfDamagePos;
    private Vector3 mEnemyDamagePos;

    void Awake()
    {
        // Awake runs before the first OnEnable, so these defaults are captured before any layout
        // shift is applied.
        mNamePos = mName.gameObject.transform.localPosition;
        mEnemyNamePos = mEnemyName.gameObject.transform.localPosition;
        mMyBattleForcePos = uiMyBattleForce.gameObject.transform.localPosition;
        mEnemyBattleForcePos = uiEnemyBattleForce.gameObject.transform.localPosition;
        mSelfDamagePos = mSelfDamage.gameObject.transform.localPosition;
        mEnemyDamagePos = mEnemyDamage.gameObject.transform.localPosition;
    }

    /// <summary>
    /// Start runs once per component lifetime, so the win or loss clip is chosen from
    /// BattleManager.BattleWin and played only after the first enable, not on later shows.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(uiFightCostBtn).onClick = FightCoastOnClick;
        UIEventListener.Get(uiOverBtn).onClick = FightOverBtnOnClick;
        UIEventListener.Get(uiReplayBtn).onClick = ReplayBtnOnClick;


        if (true == BattleManager.BattleWin)
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightwin;
        }
        else
        {
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightfaile;

        }
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    void OnEnable()
    {
        // Clearing first matters: without it, widgets, shifted positions and CurPanelItems entries
        // from the previous result would remain.
        ClearUI();
        ShowInfo();
    }

    private void ShowInfo()
    {
        // Any logic type other than space PvP and world cup falls through to the star resource
        // view.
        bool bWin = BattleManager.BattleWin;

        if (BattleManager.BattleLogicType == BattleLogicType.BT_SPACE_PVP)
        {
            ShowSpacePvpResult(bWin);
        }
        else if (BattleLogicType.BT_LOGCI_WORLDCUP == BattleManager.BattleLogicType)
        {
            ShowWorldCupBattleRet(bWin);
        }
        else
        {
            ShowStarResInfo(bWin);
        }
    }

    // 显示跨服1vs1结果
    private void ShowSpacePvpResult(bool bWin)
    {
        if (bWin)
        {
            // Index of the next free reward slot; it advances only for currencies with a positive
            // amount, so filled slots stay packed from slot 0.
            int resourceCount = 0;

            uiWin.SetActive(true);
            uiFailed.SetActive(false);

            int level = SpacePVPMgr.Instance.EnemyLevel;
            // The award row is looked up by the enemy's level, not the player's.
            SpacePvpAwardField awardField = Table<SpacePvpAwardField>.GetField(level);

            // Reads m_Money entries 0 through 16, using each index as the currency type; the slot
            // lists must hold at least as many entries as there are positive amounts.
            int Count = 17;
            for (int i = 0; i < Count; ++i)
            {
                int currencyType = i;
                int count = awardField.m_Money[i];
                // For example, m_Money values starting {0, 30, 0, 5} fill slot 0 with currency 1
                // showing 30 and slot 1 with currency 3 showing 5.
                if (count <= 0)
                    continue;

                CurPanelItems.Add(uiListMineyCount[resourceCount].gameObject);
                CurPanelItems.Add(uiListMoneyIcon[resourceCount].gameObject);

                CurrencyField currencyField = Table<CurrencyField>.GetField(currencyType);

                // 图片
                uiListMoneyIcon[resourceCount].gameObject.AddComponent<SpriteLoader>();
                uiListMoneyIcon[resourceCount].GetComponent<SpriteLoader>().atlasPath = currencyField.mStrAtlas;
                uiListMoneyIcon[resourceCount].GetComponent<SpriteLoader>().spriteName = currencyField.mStrSpriteName;
                uiListMoneyIcon[resourceCount].gameObject.SetActive(true);

                // 数量
                uiListMineyCount[resourceCount].text = "" + count;
                uiListMineyCount[resourceCount].gameObject.SetActive(true);

                foreach(GameObject g in winItems)
                {
                    CurPanelItems.Add(g);
                }

                resourceCount++;
            }

            // The item award is shown in addition to the currency slots whenever the slot is
            // assigned.
            if (spacePVPAward != null)
            {
                spacePVPAward.gameObject.SetActive(true);

                spacePVPAward.ShowItem(awardField.m_ItemID, awardField.m_ItemCount, ItemSlot.ItemShowType.Type_Item);
            }
        }
        else
        {
            foreach(GameObject g in loseItems)
            {
                CurPanelItems.Add(g);
            }
            uiFailed.SetActive(true);
            uiWin.SetActive(false);
        }

        
        // Both force labels are filled on a win and on a loss.
        uint myBattleForce = ShipOperate.GetTeamForce(Player.Team.Troop, Player.MainShipIndex);
        // Replaces the label's text, so a reused panel shows only this battle's values.
        uiMyBattleForce.text = "" + myBattleForce;
        uint enmeyBattleForce = Player.TempData.mEnemyBattleForce;
        uiEnemyBattleForce.text = "" + enmeyBattleForce;
        BeginLoadIcon();
    }

    /// <summary>
    /// On a win, lists rewards from the award pool that matches the player level; both branches
    /// then meet at ShowBattleForce to fill the force labels.
    /// </summary>
    private void ShowStarResInfo(bool bWin)
    {
        if (bWin)
        {
            uiWin.SetActive(true);
            uiFailed.SetActive(false);

            foreach(GameObject g in winItems)
            {
                CurPanelItems.Add(g);
            }
            // Rewards are listed only for player-type star events; any other type skips straight
            // to the fighting strength labels.
            uint starEvtID = Player.TempData.mStarRsEventID;
            StarRsEventField evt = Table<StarRsEventField>.GetField(starEvtID);
            if (evt.mEventType != StarRsEventType.STAR_RSEVT_PLAYER)
            {
                goto ShowBattleForce;
            }
            // uint.MaxValue marks that no level band matched.
            uint awardPoolID = uint.MaxValue;
            uint playerLevel = Player.PlayerBase.muLevel;
            // The first entry whose mMaxLevel is above the player level wins, so list order
            // matters. With bands 10 and 20, level 15 skips the first and takes the second pool;
            // level 25 matches neither and leaves uint.MaxValue.
            foreach (StarRsPlayerEventParam p in evt.mPlayerAwardList)
            {
                if (playerLevel >= p.mMaxLevel)
                {
                    continue;
                }
                awardPoolID = p.mAwardPoolID;
                break;
            }
            // A pool ID of 0 is also treated as no reward.
            if (awardPoolID == uint.MaxValue || awardPoolID == 0)
            {
                goto ShowBattleForce;
            }
            AwardPoolField awardPoolField = Table<AwardPoolField>.GetField(awardPoolID);
            int resourceCount = 0;
            foreach(AwardPoolRand r in awardPoolField.mAwardIDs)
            {
                // Stops once every slot is used; any further awards in the pool are not shown.
                if (resourceCount >= uiListMoneyIcon.Count)
                {
                    break;
                }
                AwardInfoField award = Table<AwardInfoField>.GetField(r.mAwardID);
                int type = award.miType;
                // Scales the base amount by SystemParamRate as a percentage: 50 at a rate of 150
                // gives 75, and 3 at a rate of 50 gives 1.
                int count = Mathf.FloorToInt(award.miNum * BattleManager.SystemParamRate / 100);

                CurPanelItems.Add(uiListMineyCount[resourceCount].gameObject);
                CurPanelItems.Add(uiListMoneyIcon[resourceCount].gameObject);
                // The icon comes from the currency, equip or item table depending on the award
                // type. Any other type leaves the slot's widgets inactive but still uses up the
                // slot.
                switch ((AwardInfoField.AwardType)award.miAwardType)
                {
                    case AwardInfoField.AwardType.eMoney:
                        {
                            CurrencyField currency = Table<CurrencyField>.GetField(type);
                            // 图片
                            uiListMoneyIcon[resourceCount].gameObject.AddComponent<SpriteLoader>();
                            uiListMoneyIcon[resourceCount].GetComponent<SpriteLoader>().atlasPath = currency.mStrAtlas;
                            uiListMoneyIcon[resourceCount].GetComponent<SpriteLoader>().spriteName = currency.mStrSpriteName;
                            uiListMoneyIcon[resourceCount].gameObject.SetActive(true);

                            uiListMineyCount[resourceCount].text = "" + count;
                            uiListMineyCount[resourceCount].gameObject.SetActive(true);
                        }
                        break;
                    case AwardInfoField.AwardType.eEquip:
                        {
                            EquipField equip = Table<EquipField>.GetField(type);
                            uiListMoneyIcon[resourceCount].gameObject.AddComponent<SpriteLoader>();
                            uiListMoneyIcon[resourceCount].GetComponent<SpriteLoader>().atlasPath = equip.mEquipAltasName;
                            uiListMoneyIcon[resourceCount].GetComponent<SpriteLoader>().spriteName = equip.mImageName;
                            uiListMoneyIcon[resourceCount].gameObject.SetActive(true);

							uiListMineyCount [resourceCount].text = "" + count;
                            uiListMineyCount[resourceCount].gameObject.SetActive(true);
                        }

                        break;
                    case AwardInfoField.AwardType.eItem:
                        {
                            ItemField item = Table<ItemField>.GetField(type);
                            uiListMoneyIcon[resourceCount].gameObject.AddComponent<SpriteLoader>();
                            uiListMoneyIcon[resourceCount].GetComponent<SpriteLoader>().atlasPath = item.mItemAltasName;
                            uiListMoneyIcon[resourceCount].GetComponent<SpriteLoader>().spriteName = item.mImageName;
                            uiListMoneyIcon[resourceCount].gameObject.SetActive(true);
                            // The count label appears only when the base amount is above one; the
                            // check uses miNum, not the scaled count.
                            if (award.miNum > 1)
                            {
                                uiListMineyCount[resourceCount].text = "" + count;
                                uiListMineyCount[resourceCount].gameObject.SetActive(true);
                            }
                        }
                        break;
                }
                ++resourceCount;
            }
        }
        else
        {
            foreach (GameObject g in loseItems)
            {
                CurPanelItems.Add(g);
            }
            uiFailed.SetActive(true);
            uiWin.SetActive(false);
        }

        // 战斗参数
    ShowBattleForce:
        ShipOperate.mIsCalcEffect = true;
        // Also reached from both goto jumps, so the force labels are filled even when no reward is
        // listed.
        uint myBattleForce = ShipOperate.GetTeamForce(Player.Team.Troop, Player.MainShipIndex);
        uiMyBattleForce.text = "" + myBattleForce;
        uint enmeyBattleForce = Player.TempData.mEnemyBattleForce;
        uiEnemyBattleForce.text = "" + enmeyBattleForce;
        BeginLoadIcon();
    }

    /// <summary>
    /// In primary rounds, shows the reward sprite and labels on a win and reads the enemy from
    /// EnemyData. In other rounds, hides the force captions, shifts the name, force and damage
    /// columns, and shows formatted force and damage for both sides.
    /// </summary>
    private void ShowWorldCupBattleRet(bool bWin)
    {
        if (bWin)
        {
            uiWin.SetActive(true);
            uiFailed.SetActive(false);
            if (PvpWorldCupMsg.mState == WordlCupGameState.WORLDCUP_PRIMARY)
            {
                mWorldReSprite.gameObject.SetActive(true);
                mWorldReLabel.gameObject.SetActive(true);
                mWorldJJCLabel.gameObject.SetActive(true);
                mWorldSenoreLa.gameObject.SetActive(true);

                // The point amount is formatted into the localized string, while the reward amount
                // is read from a separate config key.
                GameConfigField winPoint = Table<GameConfigField>.GetField((int)GameConfigKeys.WorldCupRewardJJCPoint);
                mWorldJJCLabel.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.GetJJCPoint), winPoint.mValue);
                mWorldReLabel.text = " " + Table<GameConfigField>.GetField((int)GameConfigKeys.WorldCupRewardSenore).mValue;
                mWorldReSprite.gameObject.AddComponent<SpriteLoader>();
                mWorldReSprite.GetComponent<SpriteLoader>().atlasPath = CurrencyField.GetMoneyIconAssetPath(true, 3);
                mWorldReSprite.GetComponent<SpriteLoader>().spriteName = CurrencyField.GetMoneyIconImgName(true, 3);
                mWorldReSprite.gameObject.SetActive(true);
            }
 
        }
        else
        {
            foreach (GameObject g in loseItems)
            {
                CurPanelItems.Add(g);
            }
            uiFailed.SetActive(true);
            uiWin.SetActive(false);
        }

        // The win tip follows the result in either branch.
        uiWinTips.gameObject.SetActive(bWin);
        mName.text = Player.PlayerBase.mszName;
        // In non-primary rounds this is overwritten below with formatted text.
        uiMyBattleForce.text = PvpWorldCupManager.Data.m_uBattleEff.ToString();

        if (PvpWorldCupMsg.mState == WordlCupGameState.WORLDCUP_PRIMARY)
        {
            // If the enemy GUID is absent, the enemy name and force labels keep whatever text they
            // already held.
            if(PvpWorldCupManager.EnemyData.ContainsKey(PvpWorldCupMsg.muEnemyGUID))
            {
                mEnemyName.text = PvpWorldCupManager.EnemyData[PvpWorldCupMsg.muEnemyGUID].m_szName;
                uiEnemyBattleForce.text = PvpWorldCupManager.EnemyData[PvpWorldCupMsg.muEnemyGUID].m_uBattleEff.ToString();
            }
        }
        else
        {
            mSelfBattleForceName.SetActive(false);
            mEnemyBattleForceName.SetActive(false);
            uiMyBattleForce.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.BattleForceNum), PvpWorldCupManager.Data.m_uBattleEff);
            // Only x changes; y and z keep their current values, and ClearUI restores the saved
            // positions on the next enable.
            Vector3 v = mName.gameObject.transform.localPosition;
            v.x = mNameX;
            mName.gameObject.transform.localPosition = v;

            v = mEnemyName.gameObject.transform.localPosition;
            v.x = mNameX;
            mEnemyName.gameObject.transform.localPosition = v;

            v = uiMyBattleForce.gameObject.transform.localPosition;
            v.x = mBatEffX;
            uiMyBattleForce.gameObject.transform.localPosition = v;

            v = uiEnemyBattleForce.gameObject.transform.localPosition;
            v.x = mBatEffX;
            uiEnemyBattleForce.gameObject.transform.localPosition = v;

            v = mSelfDamage.gameObject.transform.localPosition;
            v.x = mDamageX;
            mSelfDamage.gameObject.transform.localPosition = v;

            v = mEnemyDamage.gameObject.transform.localPosition;
            v.x = mDamageX;
            mEnemyDamage.gameObject.transform.localPosition = v;

            // Both sides' data is fetched by round state and group: the enemy by muEnemyGUID and
            // the player by their own GUID.
            PvpWorldCupEnemyDataMsg EnemyData = PvpWorldCupManager.GetWorldCupData(PvpWorldCupMsg.mState, PvpWorldCupMsg.mGroup, PvpWorldCupMsg.muEnemyGUID);
            mEnemyName.text = EnemyData.m_szName;
            uiEnemyBattleForce.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.BattleForceNum), EnemyData.m_uBattleEff);
            mEnemyDamage.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.HurtNum), EnemyData.m_uDamage);
            mEnemyDamage.gameObject.SetActive(true);

            PvpWorldCupEnemyDataMsg SelfData = PvpWorldCupManager.GetWorldCupData(PvpWorldCupMsg.mState, PvpWorldCupMsg.mGroup, Player.PlayerBase.muGUID);
            mSelfDamage.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.HurtNum), SelfData.m_uDamage);
            mSelfDamage.gameObject.SetActive(true);
        }

        BeginLoadIcon();
    }

    private void FightOverBtnOnClick(GameObject go)
    {
        // CurtainReady is passed as the curtain callback, so the cleanup is left to the curtain.
        Curtain.ShowCurtain(CurtainReady);
    }

    private void ReplayBtnOnClick(GameObject go)
    {
        // Replay also goes through the curtain, with RePlayBattle as its callback.
        Curtain.ShowCurtain(RePlayBattle);
    }

    private void RePlayBattle()
    {
        BattlePlayer.RePlayBattle();
    }

    /// <summary>
    /// Order: close the battle player, hide the curtain, notify BattleDelegate, fire OnBattleEnd
    /// with BattleManager.Deploy as its argument, then hide this panel last.
    /// </summary>
    public void CurtainReady()
    {
        BattlePlayer.Close();
        Curtain.HideCurtain();
        BattleDelegate.OnBattleEnd();

        // 战斗结束后触发事件
        EventArgEx arg = new EventArgEx();
        arg.Add(BattleManager.Deploy);
        EventMgr.FireEvent(EventEnum.OnBattleEnd, arg);	

        UIMgr.GetInstence().HideUI(PathConfig.PlayerFightEndUI);
    }

    /// <summary>
    /// Resets every widget that any of the three result views can turn on, restores the positions
    /// captured in Awake, and empties CurPanelItems.
    /// </summary>
    private void ClearUI()
    {
        uiWin.SetActive(false);
        uiFailed.SetActive(false);

        foreach (UISprite tempSprite in uiListMoneyIcon)
        {
            tempSprite.gameObject.SetActive(false);
        }
        foreach (UILabel tempLabel in uiListMineyCount)
        {
            tempLabel.gameObject.SetActive(false);
        }
        
        mWorldReSprite.gameObject.SetActive(false);
        mWorldReLabel.gameObject.SetActive(false);
        mWorldJJCLabel.gameObject.SetActive(false);
        mWorldSenoreLa.gameObject.SetActive(false);
        mSelfDamage.gameObject.SetActive(false);
        mEnemyDamage.gameObject.SetActive(false);

        // Non-primary world cup rounds hide the force captions, so they are turned back on here.
        mSelfBattleForceName.SetActive(true);
        mEnemyBattleForceName.SetActive(true);
        mName.gameObject.transform.localPosition = mNamePos;
        mEnemyName.gameObject.transform.localPosition = mEnemyNamePos;
        uiMyBattleForce.gameObject.transform.localPosition = mMyBattleForcePos;
        uiEnemyBattleForce.gameObject.transform.localPosition = mEnemyBattleForcePos;
        mSelfDamage.gameObject.transform.localPosition = mSelfDamagePos;
        mEnemyDamage.gameObject.transform.localPosition = mEnemyDamagePos;

        CurPanelItems.Clear();
    }

    /// <summary>
    /// Adds PanelLoader only when it is absent, so repeated shows keep a single instance.
    /// </summary>
    private void BeginLoadIcon()
    {
        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
    }

    void OnDestroy()
    {
        // mLostList is set only after the statistics list calls back, so a list that never called
        // back is not hidden here.
        if (mLostList != null)
        {
            BattleStatisticUI.Hide();
            mLostList = null;
        }
    }

    /// <summary>
    /// Toggles between the result view and the battle statistics list based on showLostList; each
    /// switch hides or restores CurPanelItems and relabels the button.
    /// </summary>
    private void FightCoastOnClick(GameObject go)
    {
        if (!showLostList)
        {
            showLostList = true;
            BattleStatisticUI.Show(false, ShowLostCallBack,this.gameObject);
            HideCurrentPanel();
            SetCostBtn(true);
        }
        else
        {
            showLostList = false;
            BattleStatisticUI.Hide();
            ShowCurrentPanel();
            SetCostBtn(false);
        }        
    }

    private void ShowCurrentPanel()
    {
        foreach (GameObject g in CurPanelItems)
        {
            g.SetActive(true);
        }
    }

    private void HideCurrentPanel()
    {
        foreach (GameObject g in CurPanelItems)
        {
            g.SetActive(false);
        }
    }

    private void ShowLostCallBack(GameObject obj)
    {
        mLostList = obj;
    }

    private void SetCostBtn(bool bStatics)
    {
        // Includes inactive children and takes the first label found; if there is none, only the
        // two win children are toggled.
        UILabel[]param = uiFightCostBtn.GetComponentsInChildren<UILabel>(true);
        UILabel getLabel = null;
        if(param.Length > 0)
        {
            getLabel = param[0];
        }
        if (getLabel != null)
        {
            if (bStatics)
            {
                getLabel.key = returnID;
            }
            else
            {
                getLabel.key = normalID;
            }
        }
        mWinUIChild1.SetActive(!bStatics);
        mWinUIChild2.SetActive(!bStatics);
    }
}
