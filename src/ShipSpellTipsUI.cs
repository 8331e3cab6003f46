/*
 * Shows a tooltip for one ship spell. Start reads the spell id, an owned flag, a list of equipped
 * skill ids and an optional property dictionary from the arguments UIMgr stored for this UI.
 * OnShowShipSpell then fills in the name, description, unlock level, cooldown and icon. DealDesEx
 * finishes the description: it sums the bonuses of matching equipped skills and formats them, with
 * an optional scaled property value, into the tip text. The static OpenUI overloads pass these
 * arguments through UIMgr.ShowUI, and clicking the box hides every part and asks UIMgr to hide the
 * UI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShipSpellTipsUI : ToolTip
{
    public UISprite mSprite;
    public UISprite mIcon;
    public UILabel mTips;
    public UILabel mName;
    public UILabel mNeedTips;
    public UILabel mCDLabel;

    /// <summary>
    /// Spell row id, used as the key for both the SpellField and ShipSpellField tables.
    /// </summary>
    int mTabID;
    /// <summary>
    /// When true, the unlock-level hint is hidden after Show(true).
    /// </summary>
    bool mbHave;
    /// <summary>
    /// Stays null unless the four-argument OpenUI was used, and in that case DealDesEx skips the
    /// scaled-value branches.
    /// </summary>
    Dictionary<int, int> mPropDic;
    List<int> mEquipSkill;

    void Start()
    {
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
        // Records the starting local position and background scale in the inherited ToolTip fields
        // before the content is filled.
        mPos = mTrans.localPosition;
        mSize = Background.transform.localScale;
        UIEventListener.Get(gameObject).onClick = OnClickBox;
        

        // The argument indexes follow the order in which OpenUI passes them to ShowUI: id, owned
        // flag, equipped skills, then the optional dictionary.
        mTabID   = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ShipSpellTipsUI, 0);
        mbHave = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.ShipSpellTipsUI, 1);
        mEquipSkill = UIMgr.GetInstence().GetUIArg<List<int>>(PathConfig.ShipSpellTipsUI, 2);

        // Index 3 is read only when it exists, so the three-argument OpenUI leaves mPropDic null.
        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.ShipSpellTipsUI) >= 4)
        {
            mPropDic = UIMgr.GetInstence().GetUIArg<Dictionary<int, int>>(PathConfig.ShipSpellTipsUI, 3);
        }
        

        OnShowShipSpell();
    }

    void Awake()
    {
        
    }

    void OnDestroy()
    {
        
    }

    /// <summary>
    /// Hides every part, resets the id and owned flag, then asks UIMgr to hide this tooltip.
    /// </summary>
    void OnClickBox(GameObject obj)
    {
        Show(false);
        mTabID = 0;
        mbHave = false;
        UIMgr.GetInstence().HideUI(PathConfig.ShipSpellTipsUI);
    }

    /// <summary>
    /// Expects mTips.text to already hold the base tip with its placeholders, and each of its exits
    /// overwrites that text with a formatted string.
    /// </summary>
    void DealDesEx(SpellField aTab)
    {
        int airTollRand = 0;
        int timeRand = 0;
        // Only equipped skills whose EquipSpellField points at this spell count. For example, two
        // matches with (mShipSpllRand, mValue) of (3, 2) and (4, 6) give totals of 7 and 8, and
        // ids that are not positive or missing from the table are skipped.
        foreach (int id in mEquipSkill)
        {
            if (id <= 0)
                continue;
            EquipSpellField tab = Table<EquipSpellField>.GetField(id);
            if (tab == null)
                continue;
            if (tab.mSpellID != aTab.ID)
                continue;

            airTollRand += tab.mShipSpllRand;
            timeRand += tab.mValue;
        }

        // Both totals go through the same string-dictionary template. Both texts are built even
        // when a total is zero, but only nonzero totals are placed into the tip below.
        string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.EquipSkillTipsValue).mStrContent;
        string szAirTollRand = string.Format(szTips, airTollRand);
        string szTimeRand = string.Format(szTips, timeRand);

        // The scaled branches need both an extended tip template and a property dictionary;
        // otherwise the base text is formatted at the end.
        if (!string.IsNullOrEmpty(aTab.mSpellTipEx) && null != mPropDic)
        {
            // Logic 1 scales the value under key 7 by the third effect parameter as a percentage,
            // using integer division, so 5000 * 30 / 100 = 1500, and puts the result in {0}. If
            // the key is missing or that parameter is not positive, control falls through to the
            // base formatting.
            if (aTab.mEffectLogicID == 1)
            {
                int key = 7;
                if (mPropDic.ContainsKey(key))
                {
                    int nTime = mPropDic[key];
                    int nEffectParam = 0;
                    for (int i = 0; i < 3; ++i)
                    {
                        nEffectParam = aTab.m_EffectParam.GetParam((uint)i);
                        if (i == 2 && nEffectParam > 0)
                        {
                            nTime = (nTime * nEffectParam) / 100;
                            // The nonzero totals fill {1} and {2} in order, so a single nonzero
                            // total always lands in {1} and empty strings fill the remaining
                            // slots.
                            if (airTollRand > 0 && timeRand > 0)
                            {
                                mTips.text = string.Format(aTab.mSpellTipEx, nTime, szAirTollRand, szTimeRand);
                            }
                            else if (airTollRand == 0 && timeRand > 0)
                            {
                                mTips.text = string.Format(aTab.mSpellTipEx, nTime, szTimeRand, string.Empty);
                            }
                            else if (airTollRand > 0 && timeRand == 0)
                            {
                                mTips.text = string.Format(aTab.mSpellTipEx, nTime, szAirTollRand, string.Empty);
                            }
                            else
                            {
                                mTips.text = string.Format(aTab.mSpellTipEx, nTime, string.Empty, string.Empty);
                            }
                            return;
                        }
                    }
                }
            }
            else if (aTab.mEffectLogicID == 2)
            {
                int key = 2;
                if (mPropDic.ContainsKey(key))
                {
                    int nValue = mPropDic[key];
                    int nEffectParam = 0;
                    for (int i = 0; i < 3; ++i)
                    {
                        nEffectParam = aTab.m_EffectParam.GetParam((uint)i);
                        if (i == 0 && nEffectParam > 0)
                        {
                            BuffField kBuffField = Table<BuffField>.GetField(nEffectParam);
                            if (kBuffField.mBuffLogic == 2)
                            {
                                int attr = 0;
                                for (int j = 0; j < kBuffField.mEffectCount; j++)
                                {
                                    attr = kBuffField.mAttrList[j];
                                    if (j == 2 && attr > 0)
                                    {
                                        nValue = (nValue * attr) / 100;
                                        if (airTollRand > 0 && timeRand > 0)
                                        {
                                            mTips.text = string.Format(aTab.mSpellTipEx, nValue, szAirTollRand, szTimeRand);
                                        }
                                        else if (airTollRand == 0 && timeRand > 0)
                                        {
                                            mTips.text = string.Format(aTab.mSpellTipEx, nValue, szTimeRand, string.Empty);
                                        }
                                        else if (airTollRand > 0 && timeRand == 0)
                                        {
                                            mTips.text = string.Format(aTab.mSpellTipEx, nValue, szAirTollRand, string.Empty);
                                        }
                                        else
                                        {
                                            mTips.text = string.Format(aTab.mSpellTipEx, nValue, string.Empty, string.Empty);
                                        }
                                    }
                                }
                            }
                            // Once the first parameter is positive, this returns even if no text
                            // was written, which leaves mTips.text as the unformatted base tip.
                            return;
                        }
                    }
                }
            }
        }
        // Base formatting fills {0} and {1} of the current tip text with the nonzero totals, with
        // empty strings in place of zero ones.
        if (airTollRand > 0 && timeRand > 0)
        {
            mTips.text = string.Format(mTips.text, szAirTollRand, szTimeRand);
        }
        else if (airTollRand == 0 && timeRand > 0)
        {
            mTips.text = string.Format(mTips.text, szTimeRand, string.Empty);
        }
        else if (airTollRand > 0 && timeRand == 0)
        {
            mTips.text = string.Format(mTips.text, szAirTollRand, string.Empty);
        }
        else
        {
            mTips.text = string.Format(mTips.text, string.Empty, string.Empty);
        } 
    }

    /// <summary>
    /// The base tip must be set before DealDesEx formats it. Only the part of mSpellTip before the
    /// first '|' is used.
    /// </summary>
    void OnShowShipSpell()
    {
        SpellField tab = Table<SpellField>.GetField(mTabID);
        mName.text = tab.mSpellName;
        mTips.text = tab.mSpellTip.Split('|')[0];
        DealDesEx(tab);
        ShipSpellField stab = Table<ShipSpellField>.GetField(mTabID);
        // The unlock hint shows the level of the LeadShipField row that the ship spell's mShipID
        // points to.
        LeadShipField leadtab = Table<LeadShipField>.GetField(stab.mShipID);

        mNeedTips.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipOpenByLv).mStrContent, leadtab.mShipLevel);
        // The table cd is divided by 1000 for display, so a value of 2500 shows as 2.5.
        float fCoolDown = tab.cd / 1000.0f;
        mCDLabel.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SpellCD).mStrContent, fCoolDown.ToString());
		
        Show(true);

        // Must come after Show(true), because Show(true) reactivates mNeedTips.
        if(mbHave)
        {
            mNeedTips.gameObject.SetActive(false);
        }
        // The icon gets a SpriteLoader configured with the ship spell's atlas path and sprite
        // name.
        mIcon.gameObject.AddComponent<SpriteLoader>();
        mIcon.gameObject.GetComponent<SpriteLoader>().atlasPath = stab.mszIcon;
        mIcon.gameObject.GetComponent<SpriteLoader>().spriteName = stab.mszIconName;

        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
        UpToolTipPos();
    }

    /// <summary>
    /// Toggles every child widget and the BoxCollider together, so a hidden tip also stops taking
    /// clicks.
    /// </summary>
    void Show(bool bShow)
    {
        mCDLabel.gameObject.SetActive(bShow);
        mSprite.gameObject.SetActive(bShow);
        mIcon.gameObject.SetActive(bShow);
        mTips.gameObject.SetActive(bShow);
        mName.gameObject.SetActive(bShow);
        mNeedTips.gameObject.SetActive(bShow);
        gameObject.GetComponent<BoxCollider>().enabled = bShow;
    }
    #region ************************************open...**********************************
    /// <summary>
    /// UIMgr stores the arguments in this order, and Start reads them back by index.
    /// </summary>
    public static void OpenUI(int nTabID, bool bHave, List<int> rEquipSkill)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ShipSpellTipsUI, nTabID, bHave, rEquipSkill);
    }
	
	public static void OpenUI(int nTabID, bool bHave, List<int> rEquipSkill,Dictionary<int, int> aPropDic )
    {
         UIMgr.GetInstence().ShowUI(PathConfig.ShipSpellTipsUI, nTabID, bHave, rEquipSkill, aPropDic);
    }  
    #endregion
}
