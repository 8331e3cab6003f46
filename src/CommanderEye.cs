/*
 * Shows and manages a commander's battle eyes. Flush writes one text line per eye attribute, sums
 * a weighted grade to choose a grade badge, and sets lock icons on eight slots. The reset button
 * is limited to one accepted click per server second; it checks both currencies and asks for
 * confirmation when they suffice. ProcessClick then submits a currency command whose callback,
 * ProcResetEyeOK, tells the server, rebuilds the eyes locally and refreshes through the parent
 * CommanderMainUI. Clicking an eye opens the level-up tip only when the player level and the eye's
 * current value allow it.
 */
using System;
using UnityEngine;

public class CommanderEye : MonoBehaviour
{
    public GameObject  ResetEyeBtn;
    public UILabel	  GradeText;
    public UISprite   GradeLevel;

    public UILabel[] BattleEyeText;

    public GameObject[] LockButton;
    public GameObject[] UnLockButton;

    public GameObject[] EyeClickObj;

    public GameObject EyeLvUpTip;

    /// <summary>
    /// Player level needed before an eye can be levelled; 28 unless set otherwise on the component.
    /// </summary>
    public int OpenLevel = 28;

    /// <summary>
    /// Server time in seconds before which another reset click is rejected.
    /// </summary>
    private int mCooldownTime = 0;

    void Start()
    {
        UIEventListener.Get(ResetEyeBtn).onClick = ResetBtnOnClick;
        foreach (GameObject obj in EyeClickObj)
        {
            UIEventListener.Get(obj).onClick = EyeLvUpTipClick;
        }
    }

    public void Flush(long uGUID)
    {
        CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(uGUID);
        if (cmd == null)
        {
            Debug.LogWarning("Error! CommanderEye Flush! Commander == null, CommanderGUID=" + uGUID + " PlayerGUID=" + Player.PlayerBase.muGUID );
            return;
        }

        int nIndex = 0;
        int nSumGrade = 0;
        // Eye attributes fill text lines and click objects in order, so BattleEyeText and
        // EyeClickObj need at least as many entries as the archive has attributes.
        foreach (var att in cmd.mBattleEyeAttr)
        {
            BattleEyeText[nIndex].color = PlayerInterface.GetAttrColorByID((BasePropertyType)att.mAttrID);
            // Below ePROYERTY_NUMBER, critical and critical damage are shown divided by ten with a
            // percent sign, three other IDs as plain percentages, and the rest as raw numbers. IDs
            // at or above it always get a percent sign.
            if (att.mAttrID < (int)BasePropertyType.ePROYERTY_NUMBER)
            {
                //百分比属性
                if (att.mAttrID == (int)BasePropertyType.ePROYERTY_CRITICAL)
                {
                    BattleEyeText[nIndex].text = PlayerInterface.GetAttrNameByID((BasePropertyType)att.mAttrID) + ":" + (att.mValue / 10).ToString() + "%";
                }
				//百分a
			    else if(att.mAttrID == (int)BasePropertyType.ePROYERTY_CRITDAMAGE)
				{
					BattleEyeText[nIndex].text = PlayerInterface.GetAttrNameByID((BasePropertyType)att.mAttrID) + ":" + (att.mValue/10).ToString() + "%";
				}
				//百分a
				else if(att.mAttrID == (int)BasePropertyType.BASE_PROP_TYPE_DEFENCE_PARRY_HURT ||
                        att.mAttrID == (int)BasePropertyType.BASE_PROP_TYPE_CRITICAL_HURT_REDUCE || 
						att.mAttrID == (int)BasePropertyType.BASE_PROP_TYPE_RELIVE_ATTR_PERCENT)
				{
					BattleEyeText[nIndex].text = PlayerInterface.GetAttrNameByID((BasePropertyType)att.mAttrID) + ":" + att.mValue.ToString() + "%";
				}
                else
                {
                    BattleEyeText[nIndex].text = PlayerInterface.GetAttrNameByID((BasePropertyType)att.mAttrID) + ":" + att.mValue.ToString();
                }
            }
            else
            {
                BattleEyeText[nIndex].text = PlayerInterface.GetAttrNameByID((BasePropertyType)att.mAttrID) + ":" + att.mValue.ToString() + "%";
            }

            EyeClickObj[nIndex].GetComponent<EyeUI>().Flush();

            // Each eye adds its slot weight times its value, e.g. weight 3 and value 20 add 60.
            nSumGrade += GetEyeGrade(nIndex, att.mAttrID) * att.mValue;

            ++nIndex;
        }

        GradeText.text = nSumGrade.ToString();

        // Rows are walked in table order, and the first whose ID is above the sum sets the badge,
        // so IDs act as exclusive upper bounds. A sum past every row leaves the badge unchanged.
        foreach (var field in Table<GradeLevelField>.GetElemAt())
        {
            if (nSumGrade < field.ID)
            {
                GradeLevel.gameObject.AddComponent<SpriteLoader>();
                GradeLevel.GetComponent<SpriteLoader>().atlasPath = field.mAltas;
                GradeLevel.GetComponent<SpriteLoader>().spriteName = field.mImageName;
                break;
            }
        }

        // Eight lock slots are shown, so both button arrays need eight entries.
        for(int i = 0; i < 8; i++)
        {
            if (cmd.GetIsLock(i))
            {
                LockButton[i].SetActive(true);
                UnLockButton[i].SetActive(false);
            }
            else
            {
                LockButton[i].SetActive(false);
                UnLockButton[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// The grade table is keyed by attribute ID, and its list holds one weight per eye slot.
    /// </summary>
    public int GetEyeGrade(int BattleSlot, ushort AttrID)
    {
        EyeGradeField field = Table<EyeGradeField>.GetField(AttrID);
        return field.mGradeList[BattleSlot];
    }

    private void ResetBtnOnClick(GameObject go)
    {
        // The cooldown is set to now plus one at the end of every click that passes this check, so
        // a click at second 1000 blocks others until second 1001.
        if (mCooldownTime > (long)(UInt32)Player.GetCurServerTime())
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ApmHotHigt));
            return;
        }

        long uGUID = CommanderMainUI.GetCommanderGUID();
        CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(uGUID);
        CommanderField field = Table<CommanderField>.GetField(cmd.muCommanderType);
        uint nHasFlag = Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
        uint nHasMonkey = Player.PlayerBase.GetCurrencyCount((CurrencyType)field.mResetBattleEyeMonseyID);

        int lockNum = cmd.GetLockNum();
        EyeCostField eyeCostField = null;
        // With no locked eyes, only the base currency is needed; with locks, the row for that lock
        // count adds a second cost.
        if (lockNum > 0)
        {
            eyeCostField = Table<EyeCostField>.GetField(lockNum);
        }

        // When either currency falls short, the confirmation is skipped and ProcessClick submits
        // straight away.
        if (nHasMonkey < field.mBattleEyeCostMoney || (null != eyeCostField && nHasFlag < eyeCostField.mCost))
        {
            ProcessClick(null);
        }
        else
        {
            string InfoBox = string.Empty;
            if (lockNum > 0)
            {
                CurrencyField flagField = Table<CurrencyField>.GetField(eyeCostField.mCurrencyType);
                string EyeLockTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEyeLock1).mStrContent;
                InfoBox = string.Format(EyeLockTip, lockNum, eyeCostField.mCost) + flagField.mMoneyName;
                string EyeResetTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEyeLock2).mStrContent;
                CurrencyField monkeyField = Table<CurrencyField>.GetField(field.mResetBattleEyeMonseyID);
                EyeResetTip = string.Format(EyeResetTip, field.mBattleEyeCostMoney) + monkeyField.mMoneyName;
                InfoBox += EyeResetTip;
            }
            else
            {
                InfoBox = Table<StrDicField>.GetField((int)STRDIC_TYPE.ResetBattleEye).mStrContent;
                CurrencyField monkeyField = Table<CurrencyField>.GetField(field.mResetBattleEyeMonseyID);
                InfoBox = string.Format(InfoBox, field.mBattleEyeCostMoney) + monkeyField.mMoneyName;
            }
            // ProcessClick runs once the player confirms.
            AgainToVerify.ShowVerifyInfo(InfoBox, ProcessClick, SettingMgr.PlayFlag.Play_Eye_Reset);
        }

        mCooldownTime = (int)Player.GetCurServerTime() + 1;
    }

    private void ProcessClick(GameObject go)
    {
        long uGUID = CommanderMainUI.GetCommanderGUID();
        CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(uGUID);
        CommanderField field = Table<CommanderField>.GetField(cmd.muCommanderType);
        BattleEyeCurrencyCmd currencyCmd = new BattleEyeCurrencyCmd();
        currencyCmd.SetCallBack(ProcResetEyeOK);
        currencyCmd.mGUID = uGUID;
        // BaseCost and BaseCurrencyType repeat this first cost; any lock cost is added as a second
        // entry along with the lock count.
        currencyCmd.AddCost((CurrencyType)field.mResetBattleEyeMonseyID, (uint)field.mBattleEyeCostMoney);
        currencyCmd.BaseCost = field.mBattleEyeCostMoney;
        currencyCmd.BaseCurrencyType = field.mResetBattleEyeMonseyID;
        int lockNum = cmd.GetLockNum();
        if (lockNum > 0)
        {
            currencyCmd.mLockCount = lockNum;
            EyeCostField eyeCostField = Table<EyeCostField>.GetField(lockNum);
            currencyCmd.AddCost((CurrencyType)eyeCostField.mCurrencyType, (uint)eyeCostField.mCost);
        }
        CurrencyExProxy.UseCurrency(currencyCmd);
        AgainToVerify.CloseVerifyUI();
    }

    private void ProcResetEyeOK(BattleEyeCurrencyCmd cmd)
    {
        long uGUID = CommanderMainUI.GetCommanderGUID();
        CommanderArchive cmder = CommanderOpeater.GetCommanderByGUID(uGUID);
        // The current lock mask goes to the server before the local eyes are cleared and rebuilt.
        Player.SendMessage(new CSCommanderPlay { OpType = 0, GUID = uGUID ,Param = cmder.mEyeLock} , Player.GameSession);

        ShipOperate.mIsCalcEffect = true;

        cmder.ClearBattleEye();
        CommanderOpeater.BuildBattleEyeAttr(cmder);
        // The refresh goes through the parent object, which must carry CommanderMainUI.
        GameObject parentGObj = gameObject.transform.parent.gameObject;

        parentGObj.GetComponent<CommanderMainUI>().FlushBattleEye(uGUID);

        EventMgr.FireEvent(EventEnum.OnCurrencyChange);

        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_COMMANDER_EYE);
    }

    void EyeLvUpTipClick(GameObject go)
    {
        if (Player.PlayerBase.muLevel < OpenLevel)
        {
            CommonTip.PushMsg(string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelOpenFunction).mStrContent, OpenLevel));
            return;
        }

        long uGUID = CommanderMainUI.GetCommanderGUID();
        int eyeID = go.GetComponent<EyeUI>().EyeID;
        CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(uGUID);
        AttrValue attrValue = cmd.GetBattleEyeAttr(eyeID);
        EyeLvUpField info = EyeLvUpField.GetEyeLvUpField(attrValue.mAttrID, attrValue.mValue);
        CommanderField cmdField = Table<CommanderField>.GetField(cmd.muCommanderType);
        // Battle eye rows are keyed by group times 100 plus the 1-based eye slot, e.g. group 4 and
        // eye 2 give 403.
        int nEyeGroup = cmdField.mEyeGroupID * 100 + (eyeID + 1);
        BattleEyeAttrField attrField = Table<BattleEyeAttrField>.GetField(nEyeGroup);
        EyeAttr attr = null;
        foreach (var att in attrField.mEyeAttr)
        {
            if (att.mAttrID == attrValue.mAttrID)
            {
                attr = att;
                break;
            }
        }
        int nMaxValue = 0;
        uint tMaxLevel = GameConfigField.GetValue(GameConfigKeys.EyeExtOpenLevel);
        if (null != attr)
        {
            // Once the player reaches the EyeExtOpenLevel config level, mMax60 replaces mMax as
            // the cap.
            if (Player.PlayerBase.muLevel >= tMaxLevel)
            {
                nMaxValue = attr.mMax60;
            }
            else
            {
                nMaxValue = attr.mMax;
            }
        }
        // Any of these ends with the max-value tip: no level-up row, no next level, no matching
        // attribute in the group, or a value at the cap.
        if (null == info || info.mNextLv <= 0 || null == attr || attrValue.mValue >= nMaxValue)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EyeAttrValueMax));
            return;
        }

        EyeLvUpTip.SetActive(true);
        EyeLvUpTip.GetComponent<EyeLvUpMain>().Show(go, CommanderMainUI.GetCommanderGUID());
    }
}
