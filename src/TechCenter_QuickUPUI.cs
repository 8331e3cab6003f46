/*
 * Lets the player level a technology up several levels at once. Start wires the buttons, reads the
 * building guid, tech id and current level from QuickUPUI's arguments, and gets the available
 * level-up rows from the delegate. miCur, the chosen number of levels, is kept between miMin and
 * miMax by the min, max, minus and plus buttons. Each change recomputes the combined cost and
 * redraws the item and currency labels. Confirm sends the chosen count unless items fall short,
 * then closes both this window and the level-up confirm window.
 */
#region using
using UnityEngine;
using System.Collections.Generic;
using System;
#endregion

public class TechCenter_QuickUPUI : MonoBehaviour
{
    public GameObject objBtnExit;
    public GameObject objBtnMin;
    public GameObject objBtnMax;
    public GameObject objBtnSub;
    public GameObject objBtnAdd;
    public GameObject objBtnConfirm;
    public UISprite spriteItem;
    public UILabel labelItem;
    public UILabel labelMoney1;
    public UILabel labelMoney2;
    public UILabel labelCur;
    public GameObject objBgBlackExit;
    public UILabel labelTitleTroop;
    public UILabel labelTitleUpLv;

    /// <summary>
    /// When no level can be bought, all three are 0; otherwise the range is 1 to the row count, and
    /// miCur starts at the maximum.
    /// </summary>
    private int miMin = 1;
    private int miMax = 1;
    private int miCur = 1;

    private ulong muBuildGuid;
    private int miTechId;
    private int miTechLv;
    private List<TechLevelUpField> mListLvupTabs;
    private ComplexItemListStruct mCostList;
    /// <summary>
    /// Rewritten for each item entry during a redraw and read by Confirm. It starts true, so
    /// Confirm refuses until a redraw finds enough items.
    /// </summary>
    private bool mbItemNotEnough = true;

    void Start()
    {
        UIEventListener.Get(objBtnExit).onClick += OnClkExit;
        UIEventListener.Get(objBgBlackExit).onClick += OnClkExit;
        UIEventListener.Get(objBtnConfirm).onClick += OnClkBtnConfirm;
        UIEventListener.Get(objBtnMin).onClick += OnClkBtnMin;
        UIEventListener.Get(objBtnMax).onClick += OnClkBtnMax;
        UIEventListener.Get(objBtnSub).onClick += OnClkBtnSub;
        UIEventListener.Get(objBtnAdd).onClick += OnClkBtnAdd;

        // 读取参数
        muBuildGuid = UIMgr.GetInstence().GetUIArg<ulong>(PathConfig.QuickUPUI, 0);
        miTechId = UIMgr.GetInstence().GetUIArg<int>(PathConfig.QuickUPUI, 1);
        miTechLv = UIMgr.GetInstence().GetUIArg<int>(PathConfig.QuickUPUI, 2);

        InitData();

        RefreshImg();

        RefreshWordInfo();

        TechTroopsMapField troopMapTab = Table<TechTroopsMapField>.GetField(miTechId);
        // The title uses the current level's troop row: troop 12 at level 3 reads row 1203.
        ChildShipField troopTab = Table<ChildShipField>.GetField(troopMapTab.TroopsID * 100 + miTechLv);
        labelTitleTroop.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.TechQuickTitle_Troop), troopTab.mName, miTechLv);
    }

    void InitData()
    {
        // 得到可以升级科技的等级表
        mListLvupTabs = TechCenterDelegate.GetTechCanLevelUpTabs(miTechId);
        if (mListLvupTabs.Count <= 0)
        {
            miCur = 0;
            miMin = 0;
            miMax = 0;
        }
        else
        {
            miMin = 1;
            miMax = mListLvupTabs.Count;
            miCur = miMax;
        }
    }

    // 刷新图片
    void RefreshImg()
    {
        if (mListLvupTabs != null && mListLvupTabs.Count > 0)
        {
            // The icon is taken from the first available row's item only.
            int itemId = mListLvupTabs[0].miNeedItemID;
            if (itemId > 0)
            {
                ItemField itemTab = Table<ItemField>.GetField(itemId);
                if (itemTab != null)
                {
                    UIResHelper.SetSpriteImg(spriteItem, itemTab.mItemAltasName, itemTab.mImageName);
                }
            }
        }
        UIResHelper.LoadSpriteRes(gameObject);
    }

    void CalcCurCost()
    {
        // 得到消耗
        mCostList = TechCenterDelegate.GetTechQuickLevelUpCost(miTechId, miCur);
    }

    void RefreshWordInfo()
    {
        // 计算当前的消耗
        CalcCurCost();

        labelCur.text = miCur.ToString();

        // Shows the target level, current plus chosen: level 4 with 3 chosen shows 7.
        labelTitleUpLv.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.TechQuickTitle_UpLv), miTechLv + miCur);

        // 解析消耗数值
        List<ComplexItemListStruct.ComplexItem> listItems = mCostList.GetList();
        foreach (ComplexItemListStruct.ComplexItem item in listItems)
        {
            // 物品信息
            if (item.meType == ComplexItemListStruct.ComplexType.eItem)
            {
                int itemCount = ItemOperate.GetItemNumByItemId((uint)item.miType);
                mbItemNotEnough = item.miValue > itemCount;
                if (mbItemNotEnough)
                {
                    labelItem.text = "[FF4C4C]" + itemCount + "/" + item.miValue;
                }
                else
                {
                    labelItem.text = string.Empty + itemCount + "/" + item.miValue;
                }
            }
			// 资源信息
            else if (item.meType == ComplexItemListStruct.ComplexType.eMoney)
            {
                // 钻石消耗
                if (item.miType == 0)
                {
                    int curPlayerCount = (int)Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
                    if (item.miValue > curPlayerCount)
                    {
                        labelMoney1.text = "[FF4C4C]" + item.miValue.ToString();
                    }
                    else
                    {
                        labelMoney1.text = item.miValue.ToString();
                    }
                }
                // 矿石消耗
                else if (item.miType == 2)
                {
                    int curPlayerCount = (int)Player.PlayerBase.GetCurrencyCount(CurrencyType.ORE);
                    if (item.miValue > curPlayerCount)
                    {
                        labelMoney2.text = "[FF4C4C]" + item.miValue.ToString();
                    }
                    else
                    {
                        labelMoney2.text = item.miValue.ToString();
                    }
                }
            }
        }
    }

    // 关闭界面
    void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.QuickUPUI);
    }

    // 确定
    void OnClkBtnConfirm(GameObject obj)
    {
        // Only an item shortfall stops the request here; currency shortfalls are only shown in
        // red.
        if (mbItemNotEnough)
        {
            CommonTip.PushMsg(STRDIC_TYPE.TechItemNotEnough);
            return;
        }

        // 做快速升级
        TechCenterDelegate.DealTechQuickUp(muBuildGuid, miTechId, miCur);

        // 关闭二次弹窗
        UIMgr.GetInstence().HideUI(PathConfig.TechLvUpConfirmUI);

        // 关闭一次弹窗
        OnClkExit(null);
    }

    /// <summary>
    /// Min and Max return early when already at that bound, which skips a cost recalculation.
    /// </summary>
    void OnClkBtnMin(GameObject obj)
    {
        if (miCur == miMin)
        {
            return;
        }
        miCur = miMin;
        RefreshWordInfo();
    }

    void OnClkBtnMax(GameObject obj)
    {
        if (miCur == miMax)
        {
            return;
        }
        miCur = miMax;
        RefreshWordInfo();
    }

    /// <summary>
    /// Minus and plus stop at the bounds, keeping miCur within miMin..miMax.
    /// </summary>
    void OnClkBtnSub(GameObject obj)
    {
        if (miCur <= miMin)
        {
            return;
        }
        miCur--;
        RefreshWordInfo();
    }

    void OnClkBtnAdd(GameObject obj)
    {
        if (miCur >= miMax)
        {
            return;
        }
        miCur++;
        RefreshWordInfo();
    }
}
