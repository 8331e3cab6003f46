/*
 * Drives a bag screen with four tabs: common items, materials, gems and equipment, with the
 * equipment tab shown beside a ship model the player can step through. Each tab handler calls
 * LoadItemPackagePage or LoadEquipPackage, which refill a UISlotPanel, update the count and wafer
 * labels, and lock further tab clicks until a PanelLoader calls OnLoadFinish. Start records the
 * main ship's attributes, and a repeating CheckAttrChange compares against them, spawning a
 * floating plus or minus tip for a changed value. Batch recycling of equipment is a mode entered
 * by one button and finished through a confirmation chain: OnClickDestoryOKBtn, then
 * VolumeDelEquip, then ProcDelEquip. Other code reaches the open screen through the static
 * mInstance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PackageMainUI : MonoBehaviour
{
    /// <summary>
    /// Shows the entry count of the open tab over a fixed 48, for example "12/48".
    /// </summary>
    public UILabel PackageItemCountText;

    public GameObject CommonItemButton;
    public GameObject MaterialItemButton;
    public GameObject EquipButton;
    public GameObject GemItemButton;

    public GameObject ExitButton;


    public GameObject PackageCommon;
    public GameObject PackageEquip;
    public GameObject ShipRTTObj;
    public GameObject AttrTemplate;
    public UILabel WaferText;

    /// <summary>
    /// LetfBtn and RightBtn step mCurShowIndex through Player.Ships to change which ship the model
    /// view and equipment slots show.
    /// </summary>
    public GameObject LetfBtn;

    public GameObject RightBtn;

    /// <summary>
    /// OutFight is shown only while the viewed ship is not the main ship, and AlreadyOutFight
    /// otherwise; every piece of code here switches the two together.
    /// </summary>
    public GameObject OutFight;

    public GameObject AlreadyOutFight;

    public GameObject AllEquip;

    public GameObject WeaponEquip;

    public GameObject DefenceEquip;

    public GameObject SkillEquip;

    public GameObject EngineEquip;

    public GameObject TechnologyEquip;

    /// <summary>
    /// VolumeDestory enters batch recycle mode; VolumeDestoryObj holds the OK and Cancel buttons
    /// and is shown in place of EquipTypeBntObj while that mode lasts.
    /// </summary>
    public GameObject VolumeDestory;

    public GameObject VolumeDestoryObj;

    public GameObject EquipTypeBntObj;    //装备类型按钮根节点，方便显示隐藏

    public GameObject DestoryOKBtn;

    public GameObject DestoryCancel;

    public UISlotPanel EquipSlotPanel;

    public UISlotPanel ItemSlotPanel;

    /// <summary>
    /// The selected type button stays disabled so it looks pressed, and it is re-enabled when
    /// another type is picked.
    /// </summary>
    private GameObject mLastClickObj = null;    //装备界面，记录类型按钮

    /// <summary>
    /// Index into Player.Ships, kept between 0 and Count - 1 by the left and right handlers. It
    /// starts at the main ship's index.
    /// </summary>
    int mCurShowIndex = 0;                        //当前查看的装备位置信息
    /// <summary>
    /// Stays null until UIModelLoader hands the loaded model to ShipRTTCallBack, so code that runs
    /// before then has no model object to use.
    /// </summary>
    private GameObject ShipRTT = null;

    /// <summary>
    /// Baseline attribute values that CheckAttrChange compares against. Start and UpDateModel
    /// refresh all of them, and CheckAttrChange updates one after reporting it.
    /// </summary>
    uint mBackAttack = 0;
    uint mBackDefence = 0;
    uint mBackShield = 0;
    uint mBackHit = 0;
    uint mBackMiss = 0;
    uint mBackCrit = 0;
    uint mBackCirtDamge = 0;
    uint mBackSpeed = 0;
    uint mBackVampire = 0;

    /// <summary>
    /// Equipment filter passed to EquipSlotPanel.FlushBag: 0 for all, then 1 to 5 in the order
    /// weapon, defence, skill, engine, technology.
    /// </summary>
    int mEquipShowType = 0;
    /// <summary>
    /// Tab click handlers return early while this is false. It is cleared by each full page load
    /// and set by the PanelLoader callback.
    /// </summary>
    bool mIsLoadFinish = false;         //是否加载完成

    bool mIsVolumeDestory = false;      //是否是批量回收状态

    UIImageButton ItemImageBtn = null;
    UIImageButton MaterialImageBtn = null;
    UIImageButton GemImageBtn = null;
    UIImageButton EquipImageBtn = null;
    //装备批量回收
    public int NeedEquipColor = 5;
    /// <summary>
    /// Thresholds passed to ItemOperate.CheckEquipByColor and CheckEquipBypotential when deciding
    /// whether a batch recycle needs an extra confirmation. Both are public, so they can be set in
    /// the inspector.
    /// </summary>
    public int NeedEquipPotential = 60;

    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one the static helpers use.
    /// </summary>
    public static PackageMainUI mInstance = null;

    /// <summary>
    /// Wires every button to its handler and caches the four tab UIImageButtons that EnalbleButton
    /// toggles.
    /// </summary>
    void Awake()
    {
        mInstance = this;

        UIEventListener.Get(CommonItemButton).onClick = CommonItemBtnOnClick;
        UIEventListener.Get(MaterialItemButton).onClick = MaterialItemBtnOnClick;
        UIEventListener.Get(GemItemButton).onClick = GemItemBtnOnclick;
        UIEventListener.Get(EquipButton).onClick = EquipBtnOnClick;
        UIEventListener.Get(ExitButton).onClick = ExitBtnOnClick;

        UIEventListener.Get(LetfBtn).onClick = OnClickLetfBtn;
        UIEventListener.Get(RightBtn).onClick = OnClickRightBtn;
        UIEventListener.Get(OutFight).onClick = OnClickOutFightBtn;

        //类型按钮
        UIEventListener.Get(AllEquip).onClick = OnClickEquipTypeBtn;
        // All six type buttons share OnClickEquipTypeBtn, which tells them apart by comparing the
        // sender with each field.
        UIEventListener.Get(WeaponEquip).onClick = OnClickEquipTypeBtn;
        UIEventListener.Get(DefenceEquip).onClick = OnClickEquipTypeBtn;
        UIEventListener.Get(SkillEquip).onClick = OnClickEquipTypeBtn;
        UIEventListener.Get(EngineEquip).onClick = OnClickEquipTypeBtn;
        UIEventListener.Get(TechnologyEquip).onClick = OnClickEquipTypeBtn;

        //批量回收
        UIEventListener.Get(VolumeDestory).onClick = OnClickVolumeDestoryBtn;
        UIEventListener.Get(DestoryOKBtn).onClick = OnClickDestoryOKBtn;
        UIEventListener.Get(DestoryCancel).onClick = OnClickDestoryCancel;

        ItemImageBtn = CommonItemButton.GetComponent<UIImageButton>();
        MaterialImageBtn = MaterialItemButton.GetComponent<UIImageButton>();
        GemImageBtn = GemItemButton.GetComponent<UIImageButton>();
        EquipImageBtn = EquipButton.GetComponent<UIImageButton>();
    }

    // Use this for initialization
    void Start()
    {
        // Requests the main ship's model; ShipRTT is only assigned later, when the loader's
        // callback runs.
        this.ShipRTTObj.SetActive(true);
        this.ShipRTTObj.GetComponent<UIModelLoader>().SetUIModelID((uint)Player.MainShipTabID, ShipRTTCallBack);
        // The main ship is shown first, so OutFight is hidden and AlreadyOutFight is shown.
        mCurShowIndex = ShipInterface.GetShipIndexInData(Player.MainShipGuid.Value);

        OutFight.SetActive(false);
        AlreadyOutFight.SetActive(true);

        VolumeDestoryObj.SetActive(false);
        EquipTypeBntObj.SetActive(true);

        mIsVolumeDestory = false;

        LoadEquipPackage();
        // The equipment tab opens first, so its tab button and the AllEquip type button start
        // disabled to mark them as selected.
        EquipButton.GetComponent<UIImageButton>().Enable(false);
        mLastClickObj = AllEquip;
        mLastClickObj.GetComponent<UIImageButton>().Enable(false);

        BlinkTipCollect.TogglePackage = false;

        // Records the starting values so that only changes made while the screen is open produce
        // tips.
        mBackAttack = ShipOperate.GetMainShipAttack();
        mBackDefence = ShipOperate.GetMainShipDef();
        mBackShield = ShipOperate.GetMainShipShield();
        mBackHit = ShipOperate.GetMainShipShoot();
        mBackMiss = ShipOperate.GetMainShipMiss();
        mBackCrit = ShipOperate.GetShipCritical();
        mBackCirtDamge = ShipOperate.GetShipCriticalDamage();
        mBackSpeed = (uint)ShipOperate.GetMainShipSpeed();
        mBackVampire = ShipOperate.GetShipVampire();


        // Turns on the blink for each tab that has a pending notice; the matching click handler
        // clears both the blink and the flag.
        if (BlinkTipCollect.bToggleMaterial)
        {
            MaterialItemButton.GetComponent<SimpleBlinkBtn>().toggle = true;
        }
        if (BlinkTipCollect.bToggleItem)
        {
            CommonItemButton.GetComponent<SimpleBlinkBtn>().toggle = true;
        }

        if (BlinkTipCollect.bToggleGem)
        {
            GemItemButton.GetComponent<SimpleBlinkBtn>().toggle = true;
        }

        // Polls for attribute changes every 0.3 seconds, starting after one second.
        InvokeRepeating("CheckAttrChange", 1f, 0.3f);
    }

    void OnDestroy()
    {
        // Hides the package screen and every related popup when this object is destroyed, just as
        // the exit button does.
        ExitBtnOnClick(null);
    }


    void OnEnable()
    {
        // Paired with OnDisable, which restores the input listener and removes the currency
        // handler, so the wafer label is only refreshed while the screen is enabled.
        GameInputEx.HoldListener();
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }

    /// <summary>
    /// Shows the equipment page filtered by mEquipShowType, refreshes its labels and the ship's
    /// equipment slots, then locks tab clicks until the panel finishes loading.
    /// </summary>
    public void LoadEquipPackage()
    {
        if (PackageCommon.activeSelf)
        {
            PackageCommon.SetActive(false);
        }
        if (!PackageEquip.activeSelf)
        {
            PackageEquip.SetActive(true);
        }

        EquipSlotPanel.FlushBag(mEquipShowType);

        PackageItemCountText.text = Player.Equips.Count.ToString() + "/" + 48.ToString();

        WaferText.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.WAFER);

        // Scrolls the list back to the top so a refreshed page does not keep an old scroll offset.
        PackageEquip.GetComponentInChildren<UIDraggablePanel>().ResetPosition();

        // Refreshes the equipment slots of the ship now being viewed, which can differ from the
        // main ship.
        UIShipEquipMain.FlushItem(GetCurShipGUID());

        // Re-lock the tab buttons. A PanelLoader is added only when none is attached, and the
        // attached loader gets the OnLoadFinish callback.
        mIsLoadFinish = false;
        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            PanelLoader loader = this.gameObject.AddComponent<PanelLoader>();
            loader.onCallback = OnLoadFinish;
        }
        else
        {
            this.gameObject.GetComponent<PanelLoader>().onCallback = OnLoadFinish;
        }
    }

    /// <summary>
    /// Shows the shared item page for one bag type. ClearDataList runs before UIType changes so the
    /// new type's entries don't mix with the previous ones.
    /// </summary>
    public void LoadItemPackagePage(UISlotPanel.BagType type)
    {
        if (PackageEquip.activeSelf)
        {
            PackageEquip.SetActive(false);
        }
        if (!PackageCommon.activeSelf)
        {
            PackageCommon.SetActive(true);
        }

        ItemSlotPanel.ClearDataList();
        ItemSlotPanel.UIType = type;

        ItemSlotPanel.FlushBag(0);


        // Any other bag type leaves the count label unchanged.
        if (type == UISlotPanel.BagType.Bag_CommonItem)
        {
            PackageItemCountText.text = ItemOperate.ItemList.Count.ToString() + "/" + 48.ToString();
        }
        else if (type == UISlotPanel.BagType.Bag_MaterialItem)
        {
            PackageItemCountText.text = ItemOperate.MaterialItems.Count.ToString() + "/" + 48.ToString();
        }
        else if (type == UISlotPanel.BagType.Bag_GemItem)
        {
            PackageItemCountText.text = ItemOperate.GemItems.Count + "/" + 48;
        }

        PackageCommon.GetComponent<UIDraggablePanel>().ResetPosition();


        mIsLoadFinish = false;
        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            PanelLoader loader = this.gameObject.AddComponent<PanelLoader>();
            loader.onCallback = OnLoadFinish;
        }
        else
        {
            this.gameObject.GetComponent<PanelLoader>().onCallback = OnLoadFinish;
        }

    }


    /// <summary>
    /// Refreshes whichever page is active without resetting the scroll position or re-locking the
    /// tabs. Both pages are checked, so both refresh if both are active.
    /// </summary>
    public void Flush()
    {
        if (null != PackageCommon && PackageCommon.activeSelf)
        {
            ItemSlotPanel.FlushBag(0);

            if (ItemSlotPanel.UIType == UISlotPanel.BagType.Bag_CommonItem)
            {
                PackageItemCountText.text = ItemOperate.ItemList.Count.ToString() + "/" + 48.ToString();
            }
            else if (ItemSlotPanel.UIType == UISlotPanel.BagType.Bag_MaterialItem)
            {
                PackageItemCountText.text = ItemOperate.MaterialItems.Count.ToString() + "/" + 48.ToString();
            }
            else if (ItemSlotPanel.UIType == UISlotPanel.BagType.Bag_GemItem)
            {
                PackageItemCountText.text = ItemOperate.GemItems.Count.ToString() + "/" + 48.ToString();
            }

            // A loader added here gets no onCallback, and mIsLoadFinish is not cleared.
            if (this.gameObject.GetComponent<PanelLoader>() == null)
            {
                this.gameObject.AddComponent<PanelLoader>();
            }
        }

        if (null != PackageEquip && PackageEquip.activeSelf)
        {
            EquipSlotPanel.FlushBag(mEquipShowType);

            PackageItemCountText.text = Player.Equips.Count.ToString() + "/" + 48.ToString();

            if (this.gameObject.GetComponent<PanelLoader>() == null)
            {
                this.gameObject.AddComponent<PanelLoader>();
            }
        }

    }

    /// <summary>
    /// Announces the equipment GUID, cast to ulong, through OnUpdateEquip, but only while the
    /// equipment page is visible.
    /// </summary>
    public void FlushEquipInfo(long uEquipGUID)
    {
        if (null != PackageEquip && PackageEquip.activeSelf)
        {
            EventMgr.FireEvent(EventEnum.OnUpdateEquip, (ulong)uEquipGUID);
        }
    }

    /// <summary>
    /// Static entry point for other code; it does nothing when no instance exists.
    /// </summary>
    public static void FlushItem()
    {
        if (mInstance != null)
        {
            mInstance.Flush();
        }
    }

    /// <summary>
    /// Destroys both page roots; later calls that check PackageCommon or PackageEquip for null then
    /// skip those pages.
    /// </summary>
    public void DestoryObj()
    {
        Destroy(PackageCommon);
        Destroy(PackageEquip);
    }

    /// <summary>
    /// Switches to the common item tab: clears its blink, hides the ship model and disables only
    /// the common item tab button.
    /// </summary>
    void CommonItemBtnOnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }

        CommonItemButton.GetComponent<SimpleBlinkBtn>().toggle = false;
        BlinkTipCollect.bToggleItem = false;

        ShipRTT.SetActive(false);
        LoadItemPackagePage(UISlotPanel.BagType.Bag_CommonItem);

        // Arguments follow the parameter order item, equip, material, gem, so false marks the tab
        // now shown.
        EnalbleButton(false, true, true, true);

        CloseTips();
    }

    void MaterialItemBtnOnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }

        MaterialItemButton.GetComponent<SimpleBlinkBtn>().toggle = false;
        BlinkTipCollect.bToggleMaterial = false;

        ShipRTT.SetActive(false);
        LoadItemPackagePage(UISlotPanel.BagType.Bag_MaterialItem);

        EnalbleButton(true, true, false, true);
        CloseTips();
    }

    void GemItemBtnOnclick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }
        GemItemButton.GetComponent<SimpleBlinkBtn>().toggle = false;
        BlinkTipCollect.bToggleGem = false;

        ShipRTT.SetActive(false);
        LoadItemPackagePage(UISlotPanel.BagType.Bag_GemItem);

        EnalbleButton(true, true, true, false);
        CloseTips();
    }

    /// <summary>
    /// Returning to equipment shows the model again and leaves any batch recycle mode before
    /// reloading the page.
    /// </summary>
    void EquipBtnOnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }

        ShipRTT.SetActive(true);

        OnClickDestoryCancel(null);

        LoadEquipPackage();

        EnalbleButton(true, false, true, true);

        CloseTips();
    }

    /// <summary>
    /// Hides this UI and every popup that can be opened from it; OnDestroy reuses this with a null
    /// sender.
    /// </summary>
    void ExitBtnOnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.ShipRTTPath);
        UIMgr.GetInstence().HideUI(PathConfig.PackageUIDir);
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.AdjustUIPatch);
        UIMgr.GetInstence().HideUI(PathConfig.GainItemUIPath);
        UIMgr.GetInstence().HideUI(PathConfig.GemComposeUI);
        UIMgr.GetInstence().HideUI(PathConfig.GemMainUI);
        UIMgr.GetInstence().HideUI(PathConfig.DestoryEquipTip);
    }

    void CloseTips()
    {
        ItemToolTip.HideToolTip();
        EquipToolTip.HideToolTip();
    }

    /// <summary>
    /// True only when an instance exists and its GameObject is active.
    /// </summary>
    public static bool IsShow()
    {
        if (null != mInstance)
        {
            return mInstance.gameObject.activeSelf;
        }

        return false;
    }


    void ShipRTTCallBack(GameObject go)
    {
        ShipRTT = go;
    }


    /// <summary>
    /// Each 0.3-second tick reports at most one attribute, checked in the order attack, defence,
    /// shield, hit, miss, crit, crit damage, speed, vampire. If attack and defence both change,
    /// attack's tip appears first and defence's on a later tick.
    /// </summary>
    void CheckAttrChange()
    {
        if (mBackAttack != ShipOperate.GetMainShipAttack())
        {
            InstanceAttrTip(BasePropertyType.ePROYERTY_ATTACK, mBackAttack, ShipOperate.GetMainShipAttack());
            mBackAttack = ShipOperate.GetMainShipAttack();
        }
        else if (mBackDefence != ShipOperate.GetMainShipDef())
        {
            InstanceAttrTip(BasePropertyType.ePROYERTY_DEFENCE, mBackDefence, ShipOperate.GetMainShipDef());
            mBackDefence = ShipOperate.GetMainShipDef();
        }
        else if (mBackShield != ShipOperate.GetMainShipShield())
        {
            InstanceAttrTip(BasePropertyType.ePROYERTY_MAX_HP, mBackShield, ShipOperate.GetMainShipShield());
            mBackShield = ShipOperate.GetMainShipShield();
        }
        else if (mBackHit != ShipOperate.GetMainShipShoot())
        {
            InstanceAttrTip(BasePropertyType.ePROYERTY_HIT, mBackHit, ShipOperate.GetMainShipShoot());
            mBackHit = ShipOperate.GetMainShipShoot();
        }
        else if (mBackMiss != ShipOperate.GetMainShipMiss())
        {
            InstanceAttrTip(BasePropertyType.ePROYERTY_MISS, mBackMiss, ShipOperate.GetMainShipMiss());
            mBackMiss = ShipOperate.GetMainShipMiss();
        }
        else if (mBackCrit != ShipOperate.GetShipCritical())
        {
            InstanceAttrTip(BasePropertyType.ePROYERTY_CRITICAL, mBackCrit, ShipOperate.GetShipCritical());
            mBackCrit = ShipOperate.GetShipCritical();
        }
        else if (mBackCirtDamge != ShipOperate.GetShipCriticalDamage())
        {
            InstanceAttrTip(BasePropertyType.ePROYERTY_CRITDAMAGE, mBackCirtDamge, ShipOperate.GetShipCriticalDamage());
            mBackCirtDamge = ShipOperate.GetShipCriticalDamage();
        }
        else if (mBackSpeed != ShipOperate.GetMainShipSpeed())
        {
            InstanceAttrTip(BasePropertyType.ePROYERTY_SPEED, mBackSpeed, (uint)ShipOperate.GetMainShipSpeed());
            mBackSpeed = (uint)ShipOperate.GetMainShipSpeed();
        }
        else if (mBackVampire != ShipOperate.GetShipVampire())
        {
            InstanceAttrTip(BasePropertyType.ePROYERTY_VAMPIRE, mBackVampire, ShipOperate.GetShipVampire());
            mBackVampire = ShipOperate.GetShipVampire();
        }

    }


    /// <summary>
    /// Spawns a copy of AttrTemplate under the equipment page, labelled with a prefix string, the
    /// attribute name and the signed change.
    /// </summary>
    void InstanceAttrTip(BasePropertyType attrid, uint backvalue, uint curvalue)
    {
        GameObject go = NGUITools.AddChild(PackageEquip, AttrTemplate);
        go.SetActive(true);

        // NGUI colour tags: green for a gain, red for a loss.
        string color1 = "[" + "22FF00" + "]";

        string color2 = "[" + "FF2200" + "]";
        string name = StrDicField.GetStr(STRDIC_TYPE.AllMember) + PlayerInterface.GetAttrNameByID(attrid);
        string value = string.Empty;

        // The uint subtraction wraps and the cast gives back the signed difference; for example,
        // 100 to 90 gives 90 - 100, which wraps to 4294967286 and casts to -10, shown as "-10".
        int chavalue = (int)(curvalue - backvalue);

        if (chavalue < 0)
        {
            name = color2 + name;
            value = color2 + "-" + (-chavalue);
        }
        else
        {
            name = color1 + name;
            value = color1 + "+" + chavalue;
        }

        go.GetComponent<AttrUpTemplate>().Init(name, value);
    }


    /// <summary>
    /// Refreshes the wafer label whenever a currency change is announced.
    /// </summary>
    void OnCurrencyChange(EventArgEx arg)
    {
        WaferText.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.WAFER);
    }

    /// <summary>
    /// The PanelLoader callback that unlocks the tab buttons.
    /// </summary>
    void OnLoadFinish()
    {
        mIsLoadFinish = true;
    }

    //切换模型
    void OnClickRightBtn(GameObject go)
    {
        // Ignores the click while the ship model's animation is playing.
        if (null != ShipRTT && ShipRTT.GetComponentInChildren<Animation>().isPlaying)
        {
            return;
        }

        // At the last ship a tip is shown and the index is left unchanged; for example, with 3
        // ships and index 2, no step happens.
        if (mCurShowIndex >= Player.Ships.Count - 1)
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipClickRightBtn).mStrContent;
            CommonTip.PushMsg(str);
        }
        else
        {
            ++mCurShowIndex;

            UpDateModel(mCurShowIndex);
        }
    }

    //切换模型
    void OnClickLetfBtn(GameObject go)
    {
        if (null != ShipRTT && ShipRTT.GetComponentInChildren<Animation>().isPlaying)
        {
            return;
        }

        // At index 0 a tip is shown instead of stepping.
        if (mCurShowIndex <= 0)
        {
            string str = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipClickLeftBtn).mStrContent;
            CommonTip.PushMsg(str);
        }
        else
        {
            --mCurShowIndex;

            UpDateModel(mCurShowIndex);
        }
    }

    /// <summary>
    /// Shows the ship at mCurShowIndex. An index outside Player.Ships is ignored.
    /// </summary>
    void UpDateModel(int nIndex)
    {
        if (nIndex < 0 || nIndex >= Player.Ships.Count)
        {
            return;
        }
        ShipArchive ship = Player.Ships[mCurShowIndex];


        // With no model yet, the loader creates one and the callback stores it; otherwise the
        // existing model swaps ship and replays its animation.
        if (null == ShipRTT)
        {
            ShipRTTObj.SetActive(true);
            this.ShipRTTObj.GetComponent<UIModelLoader>().SetUIModelID((uint)ship.muShipType, ShipRTTCallBack);
        }
        else
        {
            ShipRTT.GetComponentInChildren<ShipRTT>().LoadShipByID((uint)ship.muShipType);
            ShipRTT.GetComponentInChildren<ShipRTT>().animation.Play();
        }



        UIShipEquipMain.FlushItem(GetCurShipGUID());

        // Resets the baselines so that changes made before the switch do not become tips.
        mBackAttack = ShipOperate.GetMainShipAttack();
        mBackDefence = ShipOperate.GetMainShipDef();
        mBackShield = ShipOperate.GetMainShipShield();
        mBackHit = ShipOperate.GetMainShipShoot();
        mBackMiss = ShipOperate.GetMainShipMiss();
        mBackCrit = ShipOperate.GetShipCritical();
        mBackCirtDamge = ShipOperate.GetShipCriticalDamage();
        mBackSpeed = (uint)ShipOperate.GetMainShipSpeed();
        mBackVampire = ShipOperate.GetShipVampire();

        // Shows OutFight only when the viewed ship differs from the main ship.
        if (ship.muShipGUID.Value != Player.MainShipGuid.Value)
        {
            OutFight.SetActive(true);
            AlreadyOutFight.SetActive(false);
        }
        else
        {
            OutFight.SetActive(false);
            AlreadyOutFight.SetActive(true);
        }


        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
    }

    /// <summary>
    /// Returns the GUID of the ship being viewed, or 0 when no screen instance exists.
    /// </summary>
    public static long GetCurShipGUID()
    {
        if (null != mInstance)
        {
            ShipArchive ship = Player.Ships[mInstance.mCurShowIndex];
            return ship.muShipGUID.Value;
        }

        return 0;
    }


    /// <summary>
    /// Makes the viewed ship the main ship. It does nothing when there is no ShipFactory building,
    /// because the request needs that building's GUID.
    /// </summary>
    void OnClickOutFightBtn(GameObject go)
    {
        BuildingArchive buildingInfo = HomeData.GetBuildByType(BuildType.ShipFactory);
        if (buildingInfo == null)
        {
            return;
        }

        ShipArchive ship = Player.Ships[mCurShowIndex];

        // The team ship is set locally before the request goes to the server.
        PlayerBaseInfoInterface.SetTeamShip(ship.muShipGUID);

        Player.SendMessage(new CGRqBuildingProduce()
        {
            CtrlType = 11,
            GUID = buildingInfo.m_uBuildGUID,
            ServerTime = Player.GetCurServerTime(),
            ShipChange =
            {
                mChangeGUID = ship.muShipGUID.Value
            },
        });

        OutFight.SetActive(false);
        AlreadyOutFight.SetActive(true);

        // MainShipChange fires only when the current game state is named "Navigate".
        if (GameState.Current.GetName() == "Navigate")
        {
            EventMgr.FireEvent(EventEnum.MainShipChange);
        }
    }

    void OnClickEquipTypeBtn(GameObject go)
    {
        if (null != mLastClickObj)
        {
            mLastClickObj.GetComponent<UIImageButton>().Enable(true);
        }

        // A sender that matches none of the buttons leaves mEquipShowType unchanged.
        if (go == AllEquip)
        {
            mEquipShowType = 0;
        }
        else if (go == WeaponEquip)
        {
            mEquipShowType = 1;
        }
        else if (go == DefenceEquip)
        {
            mEquipShowType = 2;
        }
        else if (go == SkillEquip)
        {
            mEquipShowType = 3;
        }
        else if (go == EngineEquip)
        {
            mEquipShowType = 4;
        }
        else if (go == TechnologyEquip)
        {
            mEquipShowType = 5;
        }

        mLastClickObj = go;
        // Disabling the clicked button marks it as selected.
        go.GetComponent<UIImageButton>().Enable(false);

        FlushEquipByType(mEquipShowType);

    }

    /// <summary>
    /// Re-filters the equipment list from its start position; it does nothing unless the equipment
    /// page is visible.
    /// </summary>
    void FlushEquipByType(int nType)
    {
        if (null != PackageEquip && PackageEquip.activeSelf)
        {
            EquipSlotPanel.ResetPostion();

            EquipSlotPanel.FlushBag(nType);

            if (this.gameObject.GetComponent<PanelLoader>() == null)
            {
                this.gameObject.AddComponent<PanelLoader>();
            }
        }
    }

    /// <summary>
    /// Swaps the type buttons for OK and Cancel. Repeated clicks while already in the mode are
    /// ignored.
    /// </summary>
    void OnClickVolumeDestoryBtn(GameObject go)
    {
        if (mIsVolumeDestory)
        {
            return;
        }

        EquipTypeBntObj.SetActive(false);
        VolumeDestoryObj.SetActive(true);

        mIsVolumeDestory = true;
    }

    /// <summary>
    /// Validates the current selection, then either asks for confirmation or goes straight to
    /// VolumeDelEquip. An empty selection only shows a tip.
    /// </summary>
    void OnClickDestoryOKBtn(GameObject go)
    {
        List<long> selectEquipGUIDs;
        EquipSlotPanel.GetSelectEquipGUID(out selectEquipGUIDs);
        if (selectEquipGUIDs.Count <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.PlaceSelectDelEquip));
            return;
        }

        // The colour check is tried first, so when both checks return true, only DestoryEquipTip1
        // is shown.
        if (ItemOperate.CheckEquipByColor(selectEquipGUIDs, NeedEquipColor))
        {
            string msg = StrDicField.GetStr(STRDIC_TYPE.DestoryEquipTip1);
            AgainToVerify.ShowVerifyInfo(msg, VolumeDelEquip, SettingMgr.PlayFlag.Play_None);
        }
        else if (ItemOperate.CheckEquipBypotential(selectEquipGUIDs, NeedEquipPotential))
        {
            string msg = StrDicField.GetStr(STRDIC_TYPE.DestoryEquipTip2);
            AgainToVerify.ShowVerifyInfo(msg, VolumeDelEquip, SettingMgr.PlayFlag.Play_None);
        }
        else
        {
            VolumeDelEquip(null);
        }
    }

    /// <summary>
    /// Confirmation callback, also called directly with null. It closes the verify dialog and shows
    /// the recycle summary, which calls ProcDelEquip when accepted.
    /// </summary>
    void VolumeDelEquip(GameObject go)
    {
        AgainToVerify.CloseVerifyUI();

        List<long> selectEquipGUIDs;
        EquipSlotPanel.GetSelectEquipGUID(out selectEquipGUIDs);

        // The selection is read again at each step, so each step uses what the panel holds at that
        // moment.
        DestoryEquipTip.ShowDestoryEquipTip(selectEquipGUIDs, ProcDelEquip);
    }

    /// <summary>
    /// Performs the recycle after checking that the bag has room for every returned item type.
    /// </summary>
    void ProcDelEquip(GameObject go)
    {
        List<long> selectEquipGUIDs;
        EquipSlotPanel.GetSelectEquipGUID(out selectEquipGUIDs);

        int[] returnEquipTID;
        Dictionary<uint, uint> returnItems;
        ItemOperate.GetVolumeDelAllReturn(selectEquipGUIDs, out returnEquipTID, out returnItems);
        // Needs at least one free slot per distinct returned item; for example, 4 item types with
        // 3 free slots shows the bag-full tip and deletes nothing.
        if (ItemOperate.GetPackageSpace(3) < returnItems.Count)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
            return;
        }

        // The server message, refresh and mode exit happen only when the local delete succeeds.
        bool result = ItemOperate.VolumeDelEquip(selectEquipGUIDs);
        if (result)
        {
            // Count is cast to byte, so the value sent is the list size modulo 256.
            Player.SendMessage(new CGVolumeDelEquip()
            {
                Count = (byte)selectEquipGUIDs.Count,
                EquipGUIDList = selectEquipGUIDs
            });

            Flush();
            UIMgr.GetInstence().HideUI(PathConfig.DestoryEquipTip);

            OnClickDestoryCancel(null);

            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_VOLUME_DESTORY_EQUIP);

            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.DestoryEquipSucc));
        }
    }

    /// <summary>
    /// Leaves batch recycle mode and restores the type buttons. It also clears the slot selection
    /// marks for the current filter.
    /// </summary>
    void OnClickDestoryCancel(GameObject go)
    {
        EquipTypeBntObj.SetActive(true);
        VolumeDestoryObj.SetActive(false);

        mIsVolumeDestory = false;

        EquipSlotPanel.HideEquipSlotSelect(mEquipShowType);
    }

    public static bool IsVolumeDestory()
    {
        if (null != mInstance)
        {
            return mInstance.mIsVolumeDestory;
        }

        return false;
    }

    /// <summary>
    /// Each flag enables or disables one tab button, in the order item, equip, material, gem.
    /// </summary>
    void EnalbleButton(bool enable1, bool enable2, bool enable3, bool enable4)
    {
        ItemImageBtn.Enable(enable1);
        EquipImageBtn.Enable(enable2);
        MaterialImageBtn.Enable(enable3);
        GemImageBtn.Enable(enable4);
    }
}
