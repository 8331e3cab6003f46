/*
 * One entry in the alliance battle target list, filled either for an enemy player team through
 * SetInfo or for a PvE monster row through SetMonsterInfo. It shows a name, a head sprite, a
 * battle force and an alliance name, along with either an attack button or a fighted marker. For a
 * team, and for a monster when the player is in a team, an attack click checks the stored battle
 * flag. At 0 the user is prompted, and SelectBatType saves the choice and repeats the click.
 * Otherwise a team goes to the fight callback, and a monster starts a PvE battle after count and
 * activity checks.
 */
using UnityEngine;

public class FormationFightTeamWidget: MonoBehaviour
{
    /// <summary>
    /// Callbacks receive the enemy team's leader GUID.
    /// </summary>
    public delegate void ClickEvent(uint uLeaderGUID);

    public UILabel PlayerName;
    public UISprite ComHead;
    public UILabel BattleForce;
    public GameObject AttackBtn;
    public UILabel AllianceName;
    public GameObject Fighted;

    private uint mTeamGUID;
    private ClickEvent mFightCallBack;
    private ClickEvent mShowInfoCallBack;

    public void Start()
    {
        UIEventListener.Get(AttackBtn).onClick = OnAttackClick;
    }

    /// <summary>
    /// Name, head and callbacks are stored first, so they remain when the enemy is missing and the
    /// method returns early; the leader's teammate record, if found, replaces the given name.
    /// </summary>
    public void SetInfo(string pName, UIAtlas shipAtlas, string spriteName, uint nLeaderGUID, ClickEvent callback, ClickEvent showEnemyCallBack)
    {
        PlayerName.text = pName;
        ComHead.atlas = shipAtlas;
        ComHead.spriteName = spriteName;
        
        mTeamGUID = nLeaderGUID;
        mFightCallBack = callback;
        mShowInfoCallBack = showEnemyCallBack;

        AlnBatEnemy Enemy = AllianceBattleDataBase.Instance.GetEnemyTeamByGUID(nLeaderGUID);
        if (null == Enemy)
        {
            return;
        }

        AllianceName.text = Enemy.m_EnemyAllName.m_szName;


        // The localized prefix is followed directly by the computed number, with no separator.
        BattleForce.text = StrDicField.GetStr(STRDIC_TYPE.BattleForce) + AllianceBattleMgr.Instance.GetEnemyTeamBattleForce(nLeaderGUID);

        ALNTeamMateData TeamMateLeader = AllianceBattleDataBase.Instance.GetEnemyTeamMateByGUID(nLeaderGUID);
        if (null != TeamMateLeader)
        {
            PlayerName.text = TeamMateLeader.m_ALNTeamBaseData.m_szName;
        }

        // check attacked
        CheckAttacked(Enemy.m_ALNAllTeamData.m_uCaptainGUID);
    }

    /// <summary>
    /// Marks the widget as a monster so OnAttackClick takes the PvE branch; PlayerName ends up
    /// showing the reward text.
    /// </summary>
    public void SetMonsterInfo(AllianceBatMonsterField tab)
    {
        mTab = tab;
        mIsMonster = true;

        MapDeployField FieldDeploy = Table<MapDeployField>.GetField(tab.mMapDeployID);

        AllianceName.text = tab.mShipName;        
        
        SpriteLoader sprite = ComHead.gameObject.AddComponent<SpriteLoader>();
        sprite.atlasPath = tab.mAtlas;
        sprite.spriteName = tab.mSpriteName;

        // m_uBatRet is indexed by the row's mArrIndex; 1 shows the fighted marker, anything else
        // shows the attack button, and the other object is left as it was.
        byte nRet = AllianceManager.GetAllianceData().mSelfMember.m_uBatRet[tab.mArrIndex];
        if (1 == nRet)
        {
            Fighted.SetActive(true);
        }
        else
        {
            AttackBtn.SetActive(true);
        }

        // Sum of battleForce over the team's monster IDs, skipping IDs of 0 or less and IDs with
        // no row: IDs {12, 0, 15} with forces 300 and 450 give 750.
        int nBattleForce = 0;
        MonsterTeamField monsterTeam = Table<MonsterTeamField>.GetField(FieldDeploy.MonsterTeamID);
        foreach (int id in monsterTeam.MonsterIDs)
        {
            if (id <= 0)
            {
                continue;
            }

            MonsterField field = Table<MonsterField>.GetField(id);
            if (null == field)
            {
                continue;
            }

            nBattleForce += field.battleForce;
        }

        BattleForce.text = nBattleForce.ToString();

        string Award = string.Empty;
        // The first match wins: money for a type from 0 to 3 with a positive count, then alliance
        // contribution, then battle points. A type above 3 yields only the count and a space, and
        // no match leaves the text empty.
        if (tab.mMoneyType >= 0 && tab.mMoneyCount > 0)
        {
            Award = tab.mMoneyCount.ToString() + " ";
            if (0 == tab.mMoneyType)
            {
                Award += StrDicField.GetStr(STRDIC_TYPE.Token);
            }
            else if (1 == tab.mMoneyType)
            {
                Award += StrDicField.GetStr(STRDIC_TYPE.Money);
            }
            else if (2 == tab.mMoneyType)
            {
                Award += StrDicField.GetStr(STRDIC_TYPE.Ore);
            }
            else if(3 == tab.mMoneyType)
            {
                Award += StrDicField.GetStr(STRDIC_TYPE.SenOre);
            }
        }
        else if (tab.mAllCon > 0)
        {
            Award = tab.mAllCon.ToString() + " " + StrDicField.GetStr(STRDIC_TYPE.AlliancePoint);
        }
        else if (tab.mAllBatPoint > 0)
        {
            Award = tab.mAllBatPoint.ToString() + " " + StrDicField.GetStr(STRDIC_TYPE.AllianceBatPoint);
        }

        PlayerName.text = Award;
    }

    public void CheckAttacked(uint uGUID)
    {
        if (!AllianceBattleDataBase.Instance.IsBeaten(uGUID))
        {
            AttackBtn.SetActive(true);
            Fighted.SetActive(false);
        }
        else
        {
            AttackBtn.SetActive(false);
            Fighted.SetActive(true);
        }
    }

    /// <summary>
    /// Drops only the fight callback, so the team branch of OnAttackClick then does nothing; the
    /// show-info callback and the monster state stay.
    /// </summary>
    public void Clear()        
    {
        PlayerName.text = string.Empty;
        BattleForce.text = string.Empty;
        ComHead.atlas = null;
        ComHead.spriteName = string.Empty;

        mTeamGUID = 0;
        mFightCallBack = null;

        AllianceName.text = string.Empty;

        AttackBtn.SetActive(false);
        Fighted.SetActive(false);
    }

    void OnAttackClick(GameObject go)
    {
        // When the player is in a team, flag 0 prompts for a type and stops, and any flag other
        // than 17 is rejected. Then the VIP allowance minus m_uBatCount must be positive (5
        // allowed with 5 used gives 0 and is refused), and activity 3 must be open.
        if (mIsMonster)
        {
            if (AllianceBattleMgr.Instance.IsMeInTeam())
            {
                if (0 == AllianceManager.GetAllianceData().mSelfMember.m_uBatFlag)
                {
                    mType = BattleLogicType.BT_LOGIC_ALLIANCEPVE;
                    AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.SelectAllianceBatType), SelectBatType, SettingMgr.PlayFlag.Play_None);
                    return;
                }
                else if (17 != AllianceManager.GetAllianceData().mSelfMember.m_uBatFlag)
                {
                    string ErrString = StrDicField.GetStr(STRDIC_TYPE.AllianceBatTypePVPError);
                    CommonTip.PushMsg(ErrString);
                    return;
                }
            }

            int nCount = Table<VipInfoField>.GetField((int)Player.GetVIPLevel()).mAlnBatAttCount;
            nCount -= AllianceManager.GetAllianceData().mSelfMember.m_uBatCount;
            if (nCount <= 0)
            {
                string strBatCountTimes = StrDicField.GetStr(STRDIC_TYPE.AlnBat_AttackCountEnd);
                CommonTip.PushMsg(strBatCountTimes);

                return;
            }

            if (!ActivityOpenLogic.IsOpen(3))
            {
                string ErrMsg = StrDicField.GetStr(STRDIC_TYPE.AlnBat_GC_BAT_NOTOPEN);
                CommonTip.PushMsg(ErrMsg);

                return;
            }

            BattleDelegate.BattleStart(new AllianeBatPVEBattleCmd() { mnIndex = mTab.mIndex, mnDeployID = mTab.mMapDeployID });
        }
        else
        {
            // Flag 0 prompts for a type, any flag other than 7 is rejected, and only 7 forwards
            // the team GUID.
            if (null == mFightCallBack)
            {
                return;
            }

            if (0 == AllianceManager.GetAllianceData().mSelfMember.m_uBatFlag)
            {
                mType = BattleLogicType.BT_ALLIANCE;
                AgainToVerify.ShowVerifyInfo(StrDicField.GetStr(STRDIC_TYPE.SelectAllianceBatTypePVP), SelectBatType, SettingMgr.PlayFlag.Play_None);
            }
            else if (7 != AllianceManager.GetAllianceData().mSelfMember.m_uBatFlag)
            {
                string ErrString = StrDicField.GetStr(STRDIC_TYPE.AllianceBatTypeError);
                CommonTip.PushMsg(ErrString);
                return;
            }
            else
            {
                mFightCallBack(mTeamGUID);
            }
        }
    }

    void OnClick()
    {
        if (null == mShowInfoCallBack)
        {
            return;
        }

        mShowInfoCallBack(mTeamGUID);
    }

    /// <summary>
    /// Stores the chosen mType as the player's flag and reruns OnAttackClick, which checks the new
    /// flag, before closing the prompt.
    /// </summary>
    void SelectBatType(GameObject go)
    {
        AllianceManager.GetAllianceData().mSelfMember.m_uBatFlag = (byte)mType;
        OnAttackClick(AttackBtn);

        AgainToVerify.CloseVerifyUI();
    }

    private bool mIsMonster = false;
    private AllianceBatMonsterField mTab;
    private BattleLogicType mType;
}
