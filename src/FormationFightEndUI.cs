/*
 * Shows the result screen after an alliance PvP (BT_ALLIANCE) or alliance PvE
 * (BT_LOGIC_ALLIANCEPVE) battle. Start clears the labels, fills the target star from
 * Player.TargetID, fills both sides' names, powers and the victory or defeat view, wires the
 * buttons and plays the win or loss clip. The DPS button toggles between this view and
 * BattleStatisticUI, hiding CurPanelItems and switching its label key, and OnDestroy closes the
 * statistics view if one was opened. Ending the fight goes through a curtain that closes this UI
 * and the battle player and then reports the battle end.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationFightEndUI : MonoBehaviour
{
    public UILabel AttAlliance;
    public UILabel AttTeam;
    public UILabel AttPower;
    public UILabel DefAlliance;
    
    public UILabel DefTeam;
    public UILabel DefPower;
    
    public UILabel StarName;
    public UILabel StarEff;
    
    public UISprite StarIcon;
    public GameObject CloseBtn;
    public GameObject ReplayBtn;
    public GameObject DPSBtn;
    public GameObject FightEndBtn;
    public GameObject VictoryPic;
    public GameObject FailedPic;
    public UILabel AwardText;
    public UILabel AlliancePointText;
    public GameObject AwardWidgetRoot;
    public UISprite mAllPointMoneySprite;
    public UISprite mMoneySprite;
    public UILabel mMoneyLabel;
    public UILabel mAlliancePointLabel;
    /// <summary>
    /// Object handed back by BattleStatisticUI; non-null means OnDestroy must hide that view.
    /// </summary>
    private GameObject mLostList;
    /// <summary>
    /// True while the statistics view is showing; each DPS press flips it.
    /// </summary>
    private bool showLostList = false;
    /// <summary>
    /// Label keys SetCostBtn writes to the DPS button: normalID while the result shows, returnID
    /// while statistics show.
    /// </summary>
    public int normalID = 10200;
    public int returnID = 11080;
    /// <summary>
    /// Objects hidden while statistics show and shown again when they close.
    /// </summary>
    public List<GameObject> CurPanelItems = new List<GameObject>();
    
    
    void  CleanUI ()
    {
        AttAlliance.text = string.Empty;
        AttTeam.text = string.Empty;
        DefAlliance.text = string.Empty;
        DefTeam.text = string.Empty;
        StarName.text = string.Empty;
        StarEff.text = string.Empty;
        // Clearing the atlas and sprite name leaves the icon blank until SetStarInfo adds a
        // SpriteLoader.
        StarIcon.atlas = null;
        StarIcon.spriteName = string.Empty;
        AwardText.text = string.Empty;
        AlliancePointText.text = string.Empty;
        AttPower.text = string.Empty;
        DefPower.text = string.Empty;
    }
    
    void  Start ()
    {
		CleanUI();
		SetStarInfo();
		SetFightInfos();
		AddEvents();
		if ( GetComponent<PanelLoader>() == null )
		{
		    gameObject.AddComponent<PanelLoader>().onCallback = OnPanelDone;
		}
		// The clip choice follows BattleManager.BattleWin, the same flag that picks the victory or
		// defeat picture.
		if ( BattleManager.BattleWin )
		{
			PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightwin;
		}
		else
		{
			PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sflightfaile;
		}
		PlayNormalSound.sui_AudioSource.audio.Play();
    }
    void  OnPanelDone ()
    {
    }
    void  OnDestroy ()
    {
        if ( mLostList != null )
        {
            BattleStatisticUI.Hide();
            mLostList = null;
        }
    }

    void  SetStarInfo ()
    {
        int nTargetID = Player.TargetID;
        // With no positive target ID the star name, icon and effect stay blank.
        if ( nTargetID > 0 )
        {
            MapDeployField tTargetField = Table<MapDeployField>.GetField(nTargetID);
            StarName.text = tTargetField.DeployName;

            // The same ID keys both MapDeployField and AllianceBattleField.
            AllianceBattleField tBtlField = Table<AllianceBattleField>.GetField(nTargetID);

            SpriteLoader sprite = StarIcon.gameObject.AddComponent<SpriteLoader>();
            sprite.atlasPath = tBtlField.AtlasDir;
            sprite.spriteName = tBtlField.SpriteName;

            int buffID = tTargetField.mBuffID;
            // Only a positive buff ID fills StarEff.
            if ( buffID > 0 )
            {
                BuffField tBuffField = Table<BuffField>.GetField(buffID);
                StarEff.text = tBuffField.mBuffTip;
            }
        }
    }

    void  SetFightInfos ()
    {
        AllianceBatMonsterField tMonsterfield = null;
        
        AlnBatAllBaseMsg AllBaseMsg = AllianceBattleDataBase.Instance.GetAllianceBaseInfo();
        ALNTeamMateData tMatedata = AllianceBattleDataBase.Instance.GetTeamMemberInfo(AllianceBattleDataBase.Instance.GetTeamLeaderGUID());
        // In PvP a missing team leader record, or a missing current enemy, returns early, which
        // also skips SetBattleForce and the victory or defeat display.
        if ( BattleManager.BattleLogicType == BattleLogicType.BT_ALLIANCE )
        {
            if ( tMatedata == null )
            {
                return;
            }
            AttTeam.text = tMatedata.m_ALNTeamBaseData.m_szName;

            AttAlliance.text = AllBaseMsg.m_szDefAllName;

            AlnBatEnemy tEnemy = AllianceBattleDataBase.Instance.GetEnemyTeamByGUID(AllianceBattleMgr.Instance.CurrentEnemyGUID);
            if ( tEnemy == null )
            {
                return;
            }
            // The defending team name comes from the enemy captain's record and stays blank if
            // that record is missing.
            ALNTeamMateData tDefence = AllianceBattleDataBase.Instance.GetEnemyTeamMateByGUID(tEnemy.m_ALNAllTeamData.m_uCaptainGUID);
            if ( tDefence != null )
            {
                DefTeam.text = tDefence.m_ALNTeamBaseData.m_szName;
            }
            DefAlliance.text = tEnemy.m_EnemyAllName.m_szName;
        }
        else if ( BattleManager.BattleLogicType == BattleLogicType.BT_LOGIC_ALLIANCEPVE )
        {
            AttAlliance.text = AllBaseMsg.m_szDefAllName;
            if ( tMatedata != null )
            {
                AttTeam.text = tMatedata.m_ALNTeamBaseData.m_szName;
            }
            else
            {
                // Without team data the attacking team shows the player's own name.
                AttTeam.text = Player.PlayerBase.mszName;
            }

            AllianeBatPVEBattleCmd tCmd = BattleDelegate.GetBattleCmd() as AllianeBatPVEBattleCmd;
            // The PvE opponent row is chosen by the battle command's mnIndex; DefTeam and
            // DefAlliance take its mAllName and mShipName.
            tMonsterfield = Table<AllianceBatMonsterField>.GetField(tCmd.mnIndex);
            DefTeam.text = tMonsterfield.mAllName;
            DefAlliance.text = tMonsterfield.mShipName;
        }

        SetBattleForce();

        if(BattleManager.BattleWin)
        {
            VictoryPic.SetActive(true);
            FailedPic.SetActive(false);
            AwardWidgetRoot.SetActive(true);
            // The sprites and alliance point label are hidden and the money text cleared first,
            // then shown only where the mode provides them.
            mAllPointMoneySprite.gameObject.SetActive(false);
            mMoneySprite.gameObject.SetActive(false);
            mAlliancePointLabel.gameObject.SetActive (false);
            mMoneyLabel.text = string.Empty;
            if(BattleManager.BattleLogicType== BattleLogicType.BT_ALLIANCE)
            {
                mAlliancePointLabel.gameObject.SetActive (true);
                mAllPointMoneySprite.gameObject.SetActive(true);
                // PvP victory always pays the fixed money and alliance point values from reward
                // row 1.
                AllianceBattleRewardField reward = Table<AllianceBattleRewardField>.GetField (1);
                AwardText.text = reward.m_Money [0].ToString ();
                AlliancePointText.text = reward.m_nAlliancePoint.ToString ();
            }else if(BattleManager.BattleLogicType== BattleLogicType.BT_LOGIC_ALLIANCEPVE)
            {
                // In PvE each reward shows only when positive; tMonsterfield is set only in the
                // PvE branch above, so this branch depends on it.
                if(tMonsterfield.mAllBatPoint >0)
                {
                    AlliancePointText.text = tMonsterfield.mAllBatPoint.ToString ();
                    mAlliancePointLabel.gameObject.SetActive (true);
                }
                
                if(tMonsterfield.mAllCon >0)
                {
                    AwardText.text = tMonsterfield.mAllCon.ToString ();
                    AwardText.gameObject.SetActive (true);
                    mAllPointMoneySprite.gameObject.SetActive(true);
                }
                
                // The money icon needs a non-negative currency type and a positive count; its
                // atlas and sprite come from CurrencyField and load through an added SpriteLoader.
                if(tMonsterfield.mMoneyType>=0 && tMonsterfield.mMoneyCount >0)
                {
                    mMoneySprite.gameObject.SetActive(true);
                    SpriteLoader sprite = mMoneySprite.gameObject.AddComponent<SpriteLoader>();
                    sprite.atlasPath = CurrencyField.GetMoneyIconAssetPath(true,tMonsterfield.mMoneyType);
                    sprite.spriteName = CurrencyField.GetMoneyIconImgName(true,tMonsterfield.mMoneyType);
                    mMoneyLabel.text = tMonsterfield.mMoneyCount.ToString();
                    mMoneyLabel.gameObject.SetActive (true);
                }
            }
        }
        else
        {
            // On defeat the whole reward widget is hidden.
            AwardWidgetRoot.SetActive(false);
            VictoryPic.SetActive(false);
            FailedPic.SetActive(true);
        }
    }

    void  AddEvents ()
    {
        UIEventListener.Get(ReplayBtn).onClick = OnReplay;
        UIEventListener.Get(DPSBtn).onClick = OnDPS;
        UIEventListener.Get(FightEndBtn).onClick = OnEnd;
    }

    void  OnClose ( GameObject go )
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationFightEndUI);
    }

    void  OnReplay ( GameObject go )
    {
        Curtain.ShowCurtain(RePlayBattle);
    }

    void  RePlayBattle ()
    {
        BattlePlayer.RePlayBattle();
    }

    void  OnDPS ( GameObject go )
    {
        // First press: hide rewards and panel items, open statistics with ShowLostCallBack to
        // capture the returned object, and switch the label to returnID.
        if ( !showLostList )
        {
            AwardWidgetRoot.SetActive(false);
            showLostList = true;
            BattleStatisticUI.Show(false, ShowLostCallBack, gameObject);
            HideCurrentPanel();
            SetCostBtn(true);
        }
        else
        {
            // Closing statistics restores the reward widget only after a win, since it was hidden
            // on defeat.
            if(BattleManager.BattleWin)
            {
                AwardWidgetRoot.SetActive(true);
            }
            showLostList = false;
            ShowCurrentPanel();
            BattleStatisticUI.Hide();
            SetCostBtn(false);
        }
    }

    void  ShowLostCallBack ( GameObject obj )
    {
        // Stored so OnDestroy can close the statistics view.
        mLostList = obj;
    }

    void  ShowCurrentPanel ()
    {
        foreach ( GameObject iterp in CurPanelItems )
        {
            iterp.SetActive(true);
        }
    }

    void  HideCurrentPanel ()
    {
        foreach ( GameObject iterp in CurPanelItems )
        {
            iterp.SetActive(false);
        }
    }

    void  OnEnd ( GameObject go )
    {
        // FightEndCurtain is passed as the curtain's callback.
        Curtain.ShowCurtain(FightEndCurtain);
    }

    void  FightEndCurtain ()
    {
        UIMgr.GetInstence().HideUI(PathConfig.FormationFightEndUI);
        BattlePlayer.Close();
        BattleDelegate.OnBattleEnd();
    }


    void  SetBattleForce ()
    {
        if ( BattleManager.BattleLogicType == BattleLogicType.BT_ALLIANCE )
        {
            AttPower.text = BattleManager.AllianceMyPower.ToString();
            DefPower.text = BattleManager.AllianceEnemyPower.ToString();
        }
        else if ( BattleManager.BattleLogicType == BattleLogicType.BT_LOGIC_ALLIANCEPVE )
        {
            // PvE attacker power is the player's team force computed from Troop and MainShipIndex.
            AttPower.text = ShipOperate.GetTeamForce(Player.Team.Troop, Player.MainShipIndex).ToString();

            AllianeBatPVEBattleCmd tCmd = BattleDelegate.GetBattleCmd() as AllianeBatPVEBattleCmd;
            int nForce = 0;

            AllianceBatMonsterField tMonsterfield = Table<AllianceBatMonsterField>.GetField(tCmd.mnIndex);
            MapDeployField tMapField = Table<MapDeployField>.GetField(tMonsterfield.mMapDeployID);
            MonsterTeamField tTeamField = Table<MonsterTeamField>.GetField(tMapField.MonsterTeamID);

            // Defender power sums battleForce over the monster team, skipping non-positive IDs and
            // IDs with no MonsterField row; IDs 3, 0 and 7 with forces 100 and 250 give 350.
            foreach ( int nMonsterID in tTeamField.MonsterIDs )
            {
                if ( nMonsterID <= 0 )
                {
                    continue;
                }
                MonsterField tMonsterField = Table<MonsterField>.GetField(nMonsterID);
                if ( tMonsterField == null )
                {
                    continue;
                }
                nForce += tMonsterField.battleForce;
            }

            DefPower.text = nForce.ToString();
        }
    }
    void  SetCostBtn ( bool bStatics )
    {
        // Includes inactive children; only the first label found gets the key, and no label means
        // no change.
        UILabel[] tBtnLables = DPSBtn.GetComponentsInChildren<UILabel>(true);
        UILabel tBtnLabel = null;

        if ( tBtnLables.Length > 0 )
        {
            tBtnLabel = tBtnLables[0];
        }

        if ( tBtnLabel != null )
        {
            if ( bStatics )
            {
                tBtnLabel.key = returnID;
            }
            else
            {
                tBtnLabel.key = normalID;
            }
        }
    }
}
