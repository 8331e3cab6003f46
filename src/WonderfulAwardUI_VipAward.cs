/*
 * A VIP daily award page that shows the current VIP level's image and daily rewards from
 * VipInfoField, plus a claim button whose state comes from VipDayAwardLogic. Start wires the VIP
 * info, shop and claim buttons and fills everything once; claiming refreshes only the button
 * state.
 */
using System;
using UnityEngine;


public class WonderfulAwardUI_VipAward : MonoBehaviour {
    public GameObject objBtnVipInfo;
    public GameObject objBtnShop;
    public GameObject objBtnAward;
    public GameObject objImgVip;
    public CommonAwardItemInfo[] scriptAward;

    void Start()
    {
        UIEventListener.Get(objBtnVipInfo).onClick += OnClkBtnVipInfo;
        UIEventListener.Get(objBtnShop).onClick += OnClkBtnShop;
        UIEventListener.Get(objBtnAward).onClick += OnClkBtnGetAward;

        RefreshUI();
    }

    void RefreshUI()
    {
        RefreshVipImg();

        RefreshVipAward();

        RefreshBtnState();
    }

    void OnClkBtnVipInfo(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.VIPUI);
        // Opening the VIP page also hides any open item or equipment tooltip.
        ItemToolTip.HideToolTip();
        EquipToolTip.HideToolTip();
    }

    void OnClkBtnShop(GameObject obj)
    {
        Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
    }

    void OnClkBtnGetAward(GameObject obj)
    {
        Singleton<VipDayAwardLogic>.Instance().ProcessGetVipAward();
        // Only the button is refreshed after claiming, since the reward list shows the level's
        // fixed rewards.
        RefreshBtnState();
    }

    void RefreshVipImg()
    {
        int curVipLevel = Player.GetVIPLevel();
        // VIP level 0 or below is shown as level 1, so the table is never read at row 0.
        if (curVipLevel <= 0)
        {
            curVipLevel = 1;
        }

        VipInfoField vipField = Table<VipInfoField>.GetField(curVipLevel);
        string atlasName = vipField.mstrImgSet;
        string imgName = vipField.mstrImg;
        UIResHelper.SetSpriteImg(objImgVip.GetComponent<UISprite>(), atlasName, imgName);
    }

    void RefreshVipAward()
    {
        int curVipLevel = Player.GetVIPLevel();
        if (curVipLevel <= 0)
        {
            curVipLevel = 1;
        }

        VipInfoField vipField = Table<VipInfoField>.GetField(curVipLevel);

        // Every slot is hidden first and then filled in order: currencies with type >= 0 and a
        // positive count, items with type and count above 0, then each equipment type above 0 with
        // count 1.
        foreach (CommonAwardItemInfo obj in scriptAward)
        {
            obj.SetShowAndHideAll(false);
            obj.SetShowSpecChar(false);
        }
        int count = 0;
        for (int m = 0; m < vipField.mVipAwardMoneyType.Length; m++)
        {
            int moneyType = vipField.mVipAwardMoneyType[m];
            int moneyNum = vipField.mVipAwardMoneyNum[m];
            if (moneyType >= 0 && moneyNum > 0)
            {
                // scriptAward must hold at least as many slots as there are rewards shown.
                scriptAward[count].SetAwardMoney(moneyType, (Int32)moneyNum);
                ++count;
            }
        }
        for (int n = 0; n < vipField.mVipAwardItemType.Length; n++)
        {
            int itemType = vipField.mVipAwardItemType[n];
            int itemNum = vipField.mVipAwardItemNum[n];
            if (itemType > 0 && itemNum > 0)
            {
                scriptAward[count].SetAwardItem(itemType, itemNum);
                ++count;
            }
        }
        for (int p = 0; p < vipField.mVipAwardEquipType.Length; p++)
        {
            int equipType = vipField.mVipAwardEquipType[p];
            int equipNum = 1;
            if (equipType > 0)
            {
                scriptAward[count].SetAwardEquip(equipType, equipNum);
                ++count;
            }
        }

        // Slots past the last filled one are cleared.
        for (int i=count;i<scriptAward.Length;i++)
        {
            scriptAward[i].Clear();
        }
    }

    void RefreshBtnState()
    {
        bool isCanGetAward = Singleton<VipDayAwardLogic>.Instance().IsCanGetAward();
        objBtnAward.GetComponent<UIImageButton>().Enable(isCanGetAward);
        GameTool.SetImgGray(objBtnAward.GetComponent<UIImageButton>().target, !isCanGetAward);
    }
}
