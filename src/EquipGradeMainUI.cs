/*
 * Drives an equipment panel with four tabs: upgrading an item to its next table entry, rerolling
 * an orange item's skill, copying one orange item's skill onto another of the same slot type, and
 * a magic page. Start wires the buttons, then fills the ship-slot and package grids; a picked
 * item's GUID reaches FlushGradeEquipInfo, which routes it by the current tab. Paid actions build
 * a CommonCurrencyCmd whose callback, run through CurrencyExProxy, changes the local archive or
 * player MD values and then sends a CGReqEquipPlay request. A load gate, mBLoadSucc, blocks tab
 * switches and new selections while a PanelLoader callback is pending; it is set false when the
 * callback is assigned and true again in LoadSucc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipGradeMainUI : MonoBehaviour
{
    public GameObject   ExitBtn;
    public GameObject   EquipGrade;
    public UILabel      CurWafer;
    /// <summary>
    /// Money cost slots; FlushCost hides them all, then turns them on from index 0, one per
    /// currency entry that is not -1.
    /// </summary>
    public GameObject[] CostMoney;
    /// <summary>
    /// Item cost slots, filled in the same packed order from mItemID; Clear hides them, while
    /// FlushCost only turns slots on.
    /// </summary>
    public GameObject[] CostItem;
    /// <summary>
    /// Ship equipment slots; FlushBodyEquips fills them front to back and skips empty ship slots,
    /// so three mounted items land in Equips[0..2] whichever ship slots they occupy.
    /// </summary>
    public GameObject[] Equips;
    public GameObject   OldEquip;
    /// <summary>
    /// Preview of the next-grade item, drawn by ShowNewEquip; OldEquip carries an EquipGradeEquip
    /// component that shows the current item.
    /// </summary>
    public EquipGradeEquip NewEquip;
    public GameObject   PackageRoot;
    /// <summary>
    /// Cloned under PackageRoot once per package item and once per blank filler slot.
    /// </summary>
    public GameObject   ItemTemplate;
    public UILabel      MoneyLabel;
    public UILabel      OreLabel;
    public UILabel      SenOreLable;
    public UILabel      TokenLabel;
		
	public UIImageButton		uiEquipUpBtn;							
	public UIImageButton		uiEquipSkillChangeBtn;
	public UIImageButton		uiEquipSkillCopyBtn;
	public UIImageButton		uiTabMaigcBtn;

	public UISprite				uiEquipSkillChangeBtnImg;
	public UISprite				uiEquipSkillCopyBtnImg;

    public GameObject           uiEquipUpPage;
	public GameObject			uiEquipSkillExPage;
	public GameObject			uiEquipSkillCopyPage;
	public GameObject			uiMagicPage;

	public UILabel				uiCurSkillInfo;
	public UILabel				uiNextSkillInfo;
	public UILabel				uiNextNeedTime;
	public UISprite				uiNextNeedMoneyType;
	public UILabel				uiNextNeedMoneyCount;

	public GameObject			uiSkillChangeOreFreshBtn;
	public GameObject			uiSkillChangeTokenFreshBtn;

	public GameObject			uiEnsureExchangeBtn;
	public GameObject			uiSkillChangeEquip;

	public GameObject			uiSkillChangeOreState;
	public GameObject			uiSkillChangeTokenState;

	/// <summary>
	/// Shown for the upgrade, reroll and copy tabs and hidden for the magic tab.
	/// </summary>
	public GameObject[]			objSthHides;						// 切换页面的公共隐藏元素

	public UISprite				uiSkillCopyOldEquip;				// 继承源装备图
	public UISprite				uiSkillOldpotential;				// 继承源装备潜力图
	public UISprite				uiSKillCopyNewEquip;				// 继承目标装备图
	public UISprite				uiSkillNewpotential;				// 继承目标装备潜力图
	public UISprite				uiSkillCopyUseMoneyType;			// 继承使用钱种类图片
	public UILabel				uiSkillCopyUseMoneyNum;				// 继承使用钱数量
	public GameObject			uiSkillCopyEnsureBtn;				// 继承确定按钮
	public GameObject			uiSkillCopyExOldBtn;				// 继承清除源装备按钮
	public GameObject			uiSkillCopyExNewBtn;				// 继承清除目标装备按钮
	public UILabel				uiSkillCopyOldInfo;					// 继承源装备
	public UILabel				uiSkillCopyNewInfo;					// 继承目标装备
	public GameObject			uiSkillCopyOldTipObj;
	public GameObject			uiSkillChangeNewTipObj;
	public UILabel				uiSkillChangeOldName;				// 装备1名字
	public UILabel				uiSkillChangeNewName;				// 装备2名字
	public UILabel				uiSkillChangeOldType;				// 装备1子类型
	public UILabel				uiSkillChangeNewType;				// 装备2子类型

    /// <summary>
    /// Selects the active page; mCurTabState starts at TabEquipUp as the enum's first member, and
    /// FlushGradeEquipInfo dispatches on it, doing nothing for TabMagic.
    /// </summary>
    public enum TabState
    {
        TabEquipUp,        
        TabEquipSkillChange,
        TabEquipSkillCopy,
        TabMagic,
    }
    /// <summary>
    /// Minimum slot count drawn in the package grid, and also the item count above which the grid
    /// can be dragged; see FlushPackageEquips.
    /// </summary>
    public int			MaxShowCount = 8;
    /// <summary>
    /// Maps an equipment GUID to its slot object in either grid, so GradeSuccFulsh can redraw that
    /// slot after an upgrade; Dictionary.Add throws on a repeated key, so each GUID must be added
    /// only once.
    /// </summary>
    private Dictionary<long, GameObject> mEquipObjMap = new Dictionary<long, GameObject>();
    /// <summary>
    /// Item selected for upgrading and its table ID; Clear sets both to 0, which
    /// OnClickEquipGradeBtn reads through the table ID as nothing selected.
    /// </summary>
    private long		mEquipGUID;
    private uint		mEquipTabID;
    /// <summary>
    /// True when mEquipGUID is looked up in the package, false when it is looked up among
    /// ship-mounted equipment.
    /// </summary>
    private bool        mIsPackage = true;
    /// <summary>
    /// Load gate: false from the moment a PanelLoader callback is assigned until LoadSucc runs; it
    /// starts true unless LoadRes has run.
    /// </summary>
    private bool        mBLoadSucc  = true;
	private TabState	mCurTabState;
	/// <summary>
	/// Time.time of the last UpdateShow pass, used to run it at most twice a second.
	/// </summary>
	private float		mUpdateTime;
	/// <summary>
	/// Time.time of the last accepted refresh click, read by CheckClickTime.
	/// </summary>
	private float		mLastMuitiClickTime;

	/// <summary>
	/// Orange item whose skill the reroll tab works on; set in FlushGradeEquipInfoSkillChange and
	/// kept across tab switches.
	/// </summary>
	EquipArchive		mSkillChangeEquip;
	/// <summary>
	/// Copy slots: Old is the source whose skill is copied and New is the target that receives it;
	/// each is null while its slot is empty.
	/// </summary>
	EquipArchive		mSkillCopyOldEquip;
	EquipArchive		mSkillCopyNewEquip;

    /// <summary>
    /// Marks the panel as loading: makes sure a PanelLoader exists and points its callback at
    /// LoadSucc, so IsLoadResOk reports false until that callback fires. The same steps recur after
    /// each selection and page setup.
    /// </summary>
    public void LoadRes()
    {
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
        gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;
        mBLoadSucc = false;
    }
    /// <summary>
    /// True once the last assigned PanelLoader callback has fired, or if none was ever assigned.
    /// </summary>
    public bool IsLoadResOk()
    {
        return mBLoadSucc;
    }
    /// <summary>
    /// Listeners are wired first, then Clear resets the upgrade selection before both grids are
    /// built; the currency labels get their first values here and later ones from OnCurrencyChange.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;
        UIEventListener.Get(EquipGrade).onClick = OnClickEquipGradeBtn;
		
        // 界面切换        
		UIEventListener.Get(uiEquipUpBtn.gameObject).onClick					= OnEquipUpPage;		
		UIEventListener.Get(uiEquipSkillChangeBtn.gameObject).onClick			= OnEquipSkillChangePage;
		UIEventListener.Get(uiEquipSkillCopyBtn.gameObject).onClick				= OnEquipSkillCopy;
		UIEventListener.Get(uiTabMaigcBtn.gameObject).onClick					= OnClkMagic;

		// 界面详细操作注册（装备洗练 & 继承）
		UIEventListener.Get(uiSkillChangeOreFreshBtn).onClick					= OnEquipSkillFreshOre;
		UIEventListener.Get(uiSkillChangeTokenFreshBtn).onClick					= OnEquipSkillFreshToken;
		UIEventListener.Get(uiEnsureExchangeBtn).onClick						= OnEquipSkillChangeEnsure;
		UIEventListener.Get(uiSkillCopyEnsureBtn).onClick						= SkillCopyEnsure;
		UIEventListener.Get(uiSkillCopyExOldBtn).onClick						= SkillCopyClearOldEquip;
		UIEventListener.Get(uiSkillCopyExNewBtn).onClick						= SkillCopyClearNewEquip;

		UIEventListener.Get(uiSkillCopyOldTipObj).onClick						= EquipSkillCopyOldOnClick;
		UIEventListener.Get(uiSkillChangeNewTipObj).onClick						= EquipSkillCopyNewOnClick;

        Clear();
        FlushBodyEquips();
        FlushPackageEquips();
        // Concatenating with "" turns the count into a string.
        CurWafer.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.WAFER);
        MoneyLabel.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY);
        OreLabel.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.ORE);
        SenOreLable.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE);
        TokenLabel.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
        // With two or more UI arguments, argument 0 is the equipment GUID and argument 1 tells
        // whether it sits in the package, so the panel opens with that item already selected on
        // the default upgrade tab.
        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.EquipGradeUI) > 1)
        {
            long EquipGUID = UIMgr.GetInstence().GetUIArg<long>(PathConfig.EquipGradeUI, 0);
            bool isPackage = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.EquipGradeUI, 1);
            FlushGradeEquipInfo(EquipGUID, isPackage);
        }
		RefreshTabBtnState();
		// 判断是否从换元素界面跳转
		if (UIMgr.GetInstence().GetUIArgCount(PathConfig.EquipGradeUI) == 1)
		{
			int		nMagic = UIMgr.GetInstence().GetUIArg<int>(PathConfig.EquipGradeUI, 0);
			if (nMagic == -1)
			{
				OnClkMagic(null);
				return ;
			}
		}
        gameObject.AddComponent<PanelLoader>();
    }

    void RefreshTabBtnState()
    {
        // Grays the three equipment tab buttons when the player is not in their own home; the
        // magic tab button is not grayed here.
        bool isinhome = HomeDataSource.IsInSelfHome();
        GameTool.SetImgGray(uiEquipUpBtn.target, !isinhome);
		GameTool.SetImgGray(uiEquipSkillChangeBtn.target, !isinhome);
		GameTool.SetImgGray(uiEquipSkillCopyBtn.target, !isinhome);
    }

    /// <summary>
    /// Access rule per tab: the magic tab needs at least one ChangeFactory building, and the other
    /// three need the player to be in their own home. On refusal it shows a tip, or calls
    /// HomeData.CheckFunOPen when the factory is missing while at home, and returns false.
    /// </summary>
    bool CheckCanUseFun(TabState aType)
    {
        bool isInHome = HomeDataSource.IsInSelfHome();
		bool isHasMagicBuild	= HomeData.GetBuildCountByType(BuildType.ChangeFactory) > 0;
        if (aType == TabState.TabMagic)
        {
            if (!isHasMagicBuild)
            {
                if (isInHome)
                {
                    HomeData.CheckFunOPen(BuildType.ChangeFactory, true);
                }
                else
                {
                    CommonTip.PushMsg(STRDIC_TYPE.CurPlayerHomeNoChangeFactory);
                }
                return false;
            }
        }
        else
        {
            if (!isInHome)
            {
                CommonTip.PushMsg(STRDIC_TYPE.CanntUseThisFunInOtherHome);
                return false;
            }
        }
        return true;
    }
	/// <summary>
	/// Runs UpdateShow at most once per 0.5 s of game time; frames at 10.0, 10.3 and 10.6 run it at
	/// 10.0 and 10.6 only. The time passed on is server time, the same clock stored in the reroll
	/// MD values.
	/// </summary>
	void Update()
	{
		float	fUpdateTime		= Time.time;
		if (fUpdateTime - mUpdateTime < 0.5f)
		{
			return ;
		}
		mUpdateTime				= fUpdateTime;
		uint	nCurTime		= Player.GetCurServerTime();
		UpdateShow(nCurTime);
	}
    /// <summary>
    /// HoldListener and the currency event registration are undone by RecoverListener and
    /// UnRegisterEvent on disable, so the pair must stay matched.
    /// </summary>
    void OnEnable()
    {
        GameInputEx.HoldListener();
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }
    void OnDisable()
    {
        GameInputEx.RecoverListener();
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }

	/// <summary>
	/// Only the reroll tab has live state: UpdateCheckSkillFreshCD may reset the ore count once the
	/// cooldown has passed, which brings back the ore panel, and in token mode the remaining-time
	/// label is rewritten. Example: next time 5000 and server time 4940 give 60 seconds, formatted
	/// by GetStrTimeBySecond; a next time already passed shows 0.
	/// </summary>
	void UpdateShow(uint nCurTime)
	{
        if (!mBLoadSucc)
        {
            return;
        }
		// 判断是否为装备洗练界面（换技能）
		if (mCurTabState == TabState.TabEquipSkillChange)
		{
			// With no reroll item chosen there is no countdown to show.
			if (mSkillChangeEquip == null)
			{
				return ;
			}
			// 更新切换刷新cd
			bool	bUpdateFrontChangeState	= UpdateCheckSkillFreshCD(nCurTime);
			if (bUpdateFrontChangeState)
			{
				// SkillChangeInitOreState also clears mBLoadSucc, so this path gates the panel
				// again until PanelLoader calls back.
				SkillChangeInitOreState(nCurTime);
			}
			SkillChangeType	nChangeType	= GetCurSkillChangeType(nCurTime);
			if (nChangeType == SkillChangeType.TokenChange)
			{
				int		nOverTime	= 0;
				int		NextTime	= Player.PlayerBase.GetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_TIME);
				if (NextTime < nCurTime)
				{
					nOverTime			= 0;
				}
				else
				{
					nOverTime			= NextTime - (int)nCurTime;
				}
				string		strLeftTime	= GameTool.GetStrTimeBySecond(nOverTime);
				uiNextNeedTime.text		= string.Format(StrDicField.GetStr(STRDIC_TYPE.EquipSkillChangeCDIng), strLeftTime);
			}
		}
	}
    void OnClickExitBtn(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.EquipGradeUI);
    }
    /// <summary>
    /// Fills Equips from the main ship's GUID list, skipping GUIDs of 0 or less and any GUID
    /// without a ship equipment archive; Index grows only for shown items, so Equips needs at least
    /// as many slots as mounted items. ShowEquip gets false here and true for package items.
    /// </summary>
    void FlushBodyEquips()
    {
        ShipArchive shipArchive = Player.GetMainShip(Player.MainShipGuid);
        int Index = 0;
        foreach (GUID guid in shipArchive.mEquipGUID)
        {
            if (guid.Value <= 0)
            {
                continue;
            }
            EquipArchive equipArchive = ItemOperate.GetShipEquipArchiveByGUID(guid.Value);
            if (equipArchive == null)
            {
                continue;
            }
            Equips[Index].GetComponent<EquipGradeSlot>().ShowEquip(equipArchive.mEquipGUID.Value, equipArchive.mEquipTabID,false);
            mEquipObjMap.Add(guid.Value, Equips[Index]);
            ++Index;
        }
    }
    /// <summary>
    /// Adds one template clone per package item, then blank clones up to MaxShowCount; e.g. 5 items
    /// with MaxShowCount 8 add 3 blanks. Reposition lays out every child before the drag scale is
    /// set: scale.x is 1 only for more than MaxShowCount items, so exactly 8 items stay fixed and 9
    /// can be dragged.
    /// </summary>
    void FlushPackageEquips()
    {
        UITable PackageRootTable = PackageRoot.GetComponent<UITable>();
        PackageRootTable.repositionNow = true;
        int Index = 0;
        foreach (EquipArchive equip in ItemOperate.Equips.Values)
        {
            GameObject EquipMem = NGUITools.AddChild(PackageRoot, ItemTemplate);
            EquipMem.SetActive(true);
            EquipMem.GetComponent<EquipGradeSlot>().ShowEquip(equip.mEquipGUID.Value, equip.mEquipTabID,true);
            mEquipObjMap.Add(equip.mEquipGUID.Value, EquipMem);
            Index++;
        }
        if (Index < MaxShowCount)
        {
            for (int i = Index; i < MaxShowCount; ++i)
            {
                GameObject EquipMem = NGUITools.AddChild(PackageRoot, ItemTemplate);
                EquipMem.SetActive(true);              
            }
        }
        PackageRootTable.Reposition();
        if (Index > MaxShowCount)
        {
            PackageRoot.GetComponent<UIDraggablePanel>().scale.x = 1;
        }
        else
        {
            PackageRoot.GetComponent<UIDraggablePanel>().scale.x = 0;
        }
    }
    /// <summary>
    /// Shows the money and item costs of the given grade row, where -1 marks an unused entry. In
    /// the item loop Item walks the table arrays while Index counts shown slots: mItemID {-1, 5, 7}
    /// puts item 5 in CostItem[0] with mItemNum[1] and item 7 in CostItem[1] with mItemNum[2].
    /// ItemSlot.Init gets true when the player holds fewer than needed.
    /// </summary>
    void FlushCost(uint EquipTabID)
    {
        EquipGradeField CurEquipGrade = Table<EquipGradeField>.GetField(EquipTabID);
        int Index = 0;
        int Item = 0;

        foreach (GameObject cost in CostMoney)
        {
            cost.SetActive(false);
        }
        foreach (int moneyType in CurEquipGrade.mCurrency)
        {
            if (moneyType == -1)
            {
                continue;
            }
            CostMoney[Index].SetActive(true);
            CostMoney[Index].GetComponent<RewardCurrency>().InitColor((uint)CurEquipGrade.mCost[Index], CurEquipGrade.mCurrency[Index]);
            Index++;
        }
        Index = 0;
        Item = 0;
        foreach (int itemId in CurEquipGrade.mItemID)
        {
            if (itemId == -1)
            {
                ++Item;
                continue;
            }
            int needcount = CurEquipGrade.mItemNum[Item];
            CostItem[Index].SetActive(true);
            if (ItemOperate.GetItemNumByItemId((uint)itemId) < needcount)
            {               
                CostItem[Index].GetComponent<ItemSlot>().Init(needcount, itemId, true);
            }
            else
            {
                
                CostItem[Index].GetComponent<ItemSlot>().Init(needcount, itemId, false);
            }
            ++Item;
            ++Index;
        }
    }
    /// <summary>
    /// OnCurrencyChange handler; refreshes the same five labels Start fills.
    /// </summary>
    void OnCurrencyChange(EventArgEx arg)
    {
        CurWafer.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.WAFER);
        MoneyLabel.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY);
        OreLabel.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.ORE);
        SenOreLable.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE);
        TokenLabel.text = "" + Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN);
    }
    /// <summary>
    /// Entry point for a picked item: ignored while loading, then routed by the current tab; the
    /// magic tab takes no selection.
    /// </summary>
    public void FlushGradeEquipInfo(long EquipGUID, bool IsPackage)
    {
        if (!mBLoadSucc)
        {
            return ;
        }
        if (mCurTabState == TabState.TabEquipUp)
        {
            FlushGradeEquipInfoUpgrade(EquipGUID, IsPackage);
        }
        else if (mCurTabState == TabState.TabEquipSkillChange)
        {
            FlushGradeEquipInfoSkillChange(EquipGUID, IsPackage);
        }
        else if (mCurTabState == TabState.TabEquipSkillCopy)
        {
            FlushEquipSkillCopy(EquipGUID, IsPackage);
        }
    }
    /// <summary>
    /// Looks the item up in the package or on ships and stops with a tip when its grade row has no
    /// next equipment ID. When the same GUID and table ID are already shown it does nothing, so a
    /// second click on the current item costs no work; after an upgrade the table ID differs, which
    /// lets GradeSuccFulsh redraw through this path. It ends by gating the panel until PanelLoader
    /// reports back.
    /// </summary>
    void FlushGradeEquipInfoUpgrade(long EquipGUID, bool IsPackage)
    {
        EquipArchive equip = null;
        if (IsPackage)
        {
            equip = ItemOperate.GetEquipArchiveByGUID(EquipGUID);
        }
        else
        {
            equip = ItemOperate.GetShipEquipArchiveByGUID(EquipGUID);
        }
        if (equip == null)
        {
            return ;
        }
        EquipGradeField CurEquipGrade = Table<EquipGradeField>.GetField(equip.mEquipTabID);
        if (CurEquipGrade.mNextEquipID <= 0)
        {
            CommonTip.PushMsg(STRDIC_TYPE.EquipGradeLvMax);
            return;
        }
        if (mEquipGUID != EquipGUID || mEquipTabID != equip.mEquipTabID)
        {
            mEquipGUID = EquipGUID;
            mEquipTabID = equip.mEquipTabID;
        }
        else
        {
            return;
        }
        mIsPackage = IsPackage;
        mEquipTabID = equip.mEquipTabID;
        OldEquip.GetComponent<EquipGradeEquip>().ShowGradeEquip(EquipGUID, IsPackage);
        NewEquip.ShowNewEquip(equip);
        FlushCost(equip.mEquipTabID);

        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
        gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;
        mBLoadSucc = false;
    }
    /// <summary>
    /// Runs after a successful upgrade: redraws the item's slot with its new table ID, then either
    /// clears the selection when the new grade has no next ID or reselects the same item to show
    /// the next step. The mEquipObjMap indexer throws if neither grid fill added this GUID.
    /// </summary>
    void GradeSuccFulsh()
    {
        EquipArchive equip = null;
        if (mIsPackage)
        {
            equip = ItemOperate.GetEquipArchiveByGUID(mEquipGUID);
        }
        else
        {
            equip = ItemOperate.GetShipEquipArchiveByGUID(mEquipGUID);
        }
        GameObject go = mEquipObjMap[mEquipGUID];
        if (null != go)
        {
            go.GetComponent<EquipGradeSlot>().FlushEquip(equip.mEquipTabID);
        }
        EquipGradeField CurEquipGrade = Table<EquipGradeField>.GetField(equip.mEquipTabID);
        // At the last grade Clear sets mEquipTabID to 0, so the upgrade button then asks the
        // player to pick an item.
        if (CurEquipGrade.mNextEquipID <= 0)
        {
            Clear();
            if (gameObject.GetComponent<PanelLoader>() == null)
            {
                gameObject.AddComponent<PanelLoader>();
            }
            return;
        }
        FlushGradeEquipInfo(mEquipGUID, mIsPackage);
    }

	// ==================================== 标签按钮函数 ==========================================
	void OnEquipUpPage(GameObject go)
	{
        // A tab switch is refused while loading or when CheckCanUseFun fails; otherwise one page
        // is shown, the other three are hidden, the active tab's button gets Enable(false) and the
        // other three Enable(true).
        if (!mBLoadSucc)
        {
            return;
        }
		if (!CheckCanUseFun(TabState.TabEquipUp))
		{
			return ;
		}
		foreach (GameObject uiObj in objSthHides)
		{
			uiObj.SetActive(true);
		}
		uiEquipUpPage.SetActive(true);
		uiEquipSkillCopyPage.SetActive(false);
		uiEquipSkillExPage.SetActive(false);
		uiMagicPage.SetActive(false);
		uiEquipUpBtn.Enable(false);
		uiEquipSkillCopyBtn.Enable(true);
		uiEquipSkillChangeBtn.Enable(true);
		uiTabMaigcBtn.Enable(true);
		mCurTabState		= TabState.TabEquipUp;
	}

	void OnEquipSkillChangePage(GameObject go)
	{
        // The two skill tabs also require the player's level to reach the configured open level,
        // checked before the load gate; with an open level of 30, a level-29 player gets the
        // formatted level tip.
        uint OpenLv = GameConfigField.GetValue(GameConfigKeys.EquipSkillOpenLevel);
        if (Player.PlayerBase.muLevel < OpenLv)
        {
            CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.LevelOpenFunction), OpenLv));
            return;
        }
        if (!mBLoadSucc)
        {
            return;
        }
        if (!CheckCanUseFun(TabState.TabEquipSkillChange))
		{
			return ;
		}
		foreach (GameObject uiObj in objSthHides)
		{
			uiObj.SetActive(true);
		}
		uiEquipSkillExPage.SetActive(true);
		uiEquipUpPage.SetActive(false);
		uiEquipSkillCopyPage.SetActive(false);
		uiMagicPage.SetActive(false);
		uiEquipSkillChangeBtn.Enable(false);
		
		uiEquipUpBtn.Enable(true);
		uiEquipSkillCopyBtn.Enable(true);
		uiTabMaigcBtn.Enable(true);
		mCurTabState		= TabState.TabEquipSkillChange;
		// Redraws the reroll page from mSkillChangeEquip, which survives tab switches.
		InitSkillChangePage();
	}

	void OnEquipSkillCopy(GameObject go)
	{
        uint OpenLv = GameConfigField.GetValue(GameConfigKeys.EquipSkillOpenLevel);
        if (Player.PlayerBase.muLevel < OpenLv)
        {
            CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.LevelOpenFunction), OpenLv));
            return;
        }
        if (!mBLoadSucc)
        {
            return;
        }
		if (!CheckCanUseFun(TabState.TabEquipSkillCopy))
		{
			return ;
		}
		foreach (GameObject uiObj in objSthHides)
		{
			uiObj.SetActive(true);
		}
		uiEquipSkillCopyPage.SetActive(true);
		uiEquipSkillExPage.SetActive(false);
		uiEquipUpPage.SetActive(false);
		uiMagicPage.SetActive(false);
		uiEquipSkillCopyBtn.Enable(false);
		uiEquipSkillChangeBtn.Enable(true);
		uiEquipUpBtn.Enable(true);
		uiTabMaigcBtn.Enable(true);
		mCurTabState		= TabState.TabEquipSkillCopy;
		// InitSkillCopyPage keeps whichever copy slots are already filled.
		InitSkillCopyPage();
	}

	void OnClkMagic(GameObject obj)
	{
        if (!mBLoadSucc)
        {
            return;
        }
		if (!CheckCanUseFun(TabState.TabMagic))
		{
			return ;
		}
		foreach (GameObject uiObj in objSthHides)
		{
			// Unlike the other three tabs, the magic tab hides the shared objSthHides elements.
			uiObj.SetActive(false);
		}

		uiEquipSkillCopyPage.SetActive(false);
		uiEquipSkillExPage.SetActive(false);
		uiEquipUpPage.SetActive(false);
		uiMagicPage.SetActive(true);
		uiEquipSkillCopyBtn.Enable(true);
		uiEquipSkillChangeBtn.Enable(true);
		uiEquipUpBtn.Enable(true);
		uiTabMaigcBtn.Enable(false);

		mCurTabState		= TabState.TabMagic;
	}

	// ===================================== 公共函数 ============================================
	void InitEquipSkillChangeState(EquipArchive equipArchive)
	{
		// Redraws the reroll panel for an item: null clears the texts and both cost panels, and an
		// item without a skill leaves the page unchanged. Otherwise it shows the current skill and
		// the pending rolled skill kept in MD_EQUIP_SKILL_NEXT_SKILLID, then picks the ore or
		// token panel.
		uint		nCurTime			= Player.GetCurServerTime();
		if (equipArchive == null)
		{
			uiCurSkillInfo.text			= string.Empty;
			uiNextSkillInfo.text		= string.Empty;
			uiSkillChangeOreState.SetActive(false);
			uiSkillChangeTokenState.SetActive(false);
		}
		else
		{
			int equipSkillID			= equipArchive.mSkillID;
			if (equipSkillID <= 0)
			{
				return ;
			}
			uiEnsureExchangeBtn.SetActive(true);
			EquipSpellField		skillField		= Table<EquipSpellField>.GetField(equipSkillID);
			uiCurSkillInfo.text		= skillField.mStrTips + skillField.mStrExTips;

			int		nNextSkillID	= Player.PlayerBase.GetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_SKILLID);
			if (nNextSkillID <= 0)
			{
				uiNextSkillInfo.text		= string.Empty;
			}
			else
			{
				skillField				= Table<EquipSpellField>.GetField(nNextSkillID);
				uiNextSkillInfo.text	= skillField.mStrTips + skillField.mStrExTips;
			}

			// In token mode a passed cooldown, which also resets the ore count to 0, returns to
			// the ore panel; otherwise the token panel is shown and UpdateShow fills its countdown
			// at once instead of waiting for the next half-second tick.
			SkillChangeType	changeType	= GetCurSkillChangeType(nCurTime);
			if (changeType == SkillChangeType.OreChange)
			{
				SkillChangeInitOreState(nCurTime);
			}
			else
			{
				bool	bCDOver		= UpdateCheckSkillFreshCD(nCurTime);
				if (bCDOver)
				{
					SkillChangeInitOreState(nCurTime);
				}
				else
				{
					SkillChangeInitTokenState(nCurTime);
					UpdateShow(nCurTime);
				}
			}
		}
	}

	/// <summary>
	/// Returns the config value of the skill pool for the current mode; the argument does not
	/// change the result because GetCurSkillChangeType does not read its time argument.
	/// </summary>
	uint GetSkillChangePool(uint nCurTime)
	{
		uint		nPoolKey	= 0;
		SkillChangeType		nChangeType	= GetCurSkillChangeType(nCurTime);
		if (nChangeType == SkillChangeType.OreChange)
		{
			nPoolKey		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeOrePool);
		}
		else if (nChangeType == SkillChangeType.TokenChange)
		{
			nPoolKey		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeTolenPool);
		}
		return nPoolKey;
	}

	/// <summary>
	/// PanelLoader callback; reopens the load gate.
	/// </summary>
	void LoadSucc()
    {
        mBLoadSucc = true;
	}
	// ================================== 公共函数 ==============================================
		// 根据时间、矿石换技能次数 切换技能类型
	
	public enum	SkillChangeType
	{
		OreChange,										// 矿石型刷新
		TokenChange,									// 通宝 立即刷新
	}
	/// <summary>
	/// Ore mode while the count of ore rerolls in MD_EQUIP_SKILL_CHANGE_TIMES is below the
	/// configured EquipSkillOreTimes, token mode after that; with a limit of 3, counts 0 to 2 give
	/// OreChange and 3 gives TokenChange.
	/// </summary>
	SkillChangeType	GetCurSkillChangeType(uint nCurTime)
	{
		int			skillOreChangeTimes	= Player.PlayerBase.GetPlayerMD(GameMD.MD_EQUIP_SKILL_CHANGE_TIMES);
		uint		nSkillOreTimes		= GameConfigField.GetValue(GameConfigKeys.EquipSkillOreTimes);
		
		if (skillOreChangeTimes < nSkillOreTimes)
		{
			return SkillChangeType.OreChange;
		}
		return SkillChangeType.TokenChange;
	}
	// 技能切换时间检查
	bool UpdateCheckSkillFreshCD(uint nCurTime)
	{
		// Returns true and resets the ore reroll count to 0 when the stored next time has passed
		// or is 0; next time 4600 at server time 4600 counts as passed. Because of this side
		// effect, calling it is what restores ore rerolls after the cooldown.
		int		skillOverTime		= Player.PlayerBase.GetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_TIME);
		if (skillOverTime <= nCurTime || skillOverTime == 0)
		{
			Player.PlayerBase.SetPlayerMD(GameMD.MD_EQUIP_SKILL_CHANGE_TIMES, 0);
			return true;
		}
		return false;
	}
	// 初始化矿石状态
	void SkillChangeInitOreState(uint nCurTime)
	{
		// Shows the ore panel with the configured currency icon and cost; the count is colored
		// FF4C4C when the player holds less than needed. It also gates the panel on PanelLoader.
		uiSkillChangeOreState.SetActive(true);
		uiSkillChangeTokenState.SetActive(false);
		uint	nNeedMoneyType		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeNormalMoneyType);
		uint	nNeedMoneyCount		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeNormalMoneyCount);
		CurrencyField	curreancField	= Table<CurrencyField>.GetField(nNeedMoneyType);

		UIResHelper.SetSpriteImg(uiNextNeedMoneyType, curreancField.mStrAtlas, curreancField.mStrSpriteName);
		uiNextNeedMoneyCount.text		= nNeedMoneyCount.ToString();
		uint	nCanUseCount			= Player.PlayerBase.GetCurrencyCount((CurrencyType)nNeedMoneyType);
		if (nCanUseCount < nNeedMoneyCount)
		{
			uiNextNeedMoneyCount.color	= GameTool.StringToColor("FF4C4C");
		}
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
        gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;
        mBLoadSucc = false;
    }
	void SkillChangeInitTokenState(uint nCurTime)
	{
		uiSkillChangeOreState.SetActive(false);
		uiSkillChangeTokenState.SetActive(true);
	}

	/// <summary>
	/// Time past the cooldown: 0 while the stored next time plus EquipSkillChangeCD is at or after
	/// nCurTime, otherwise nCurTime minus the next time. With next time 1000 and CD 600, time 1500
	/// gives 0 and time 1700 gives 700.
	/// </summary>
	uint GetTokenSkillChangeOverTime(uint nCurTime)
	{
		uint	nNormalCD		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeCD);
		int		nNextCanTime	= Player.PlayerBase.GetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_TIME);
		if (nNextCanTime + nNormalCD >= nCurTime)
		{
			return 0;
		}
		return (uint)(nCurTime - nNextCanTime);
	}

	/// <summary>
	/// Accepts at most one refresh click per second of game time and shows a tip otherwise; clicks
	/// at 10.0, 10.6 and 11.2 give accept, reject, accept, because the stored time moves only on
	/// acceptance.
	/// </summary>
	bool CheckClickTime()
	{
		float		curClickTime	= Time.time;
		if (curClickTime - mLastMuitiClickTime > 1.0f)
		{
			mLastMuitiClickTime	= curClickTime;
			return true;
		}
		CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ApmHotHigt));
		return false;
	}

	// ========================= 装备升级函数 ==================================
	void InitEquipUpGradeState()
	{

	}

    /// <summary>
    /// Validates the upgrade before paying: each used item cost must be held, and wafer costs are
    /// checked against the local balance rather than added to the command. Every other currency
    /// goes into a command carrying OnExChangeOk and the table ID for CurrencyExProxy; when there
    /// are none, OnExChangeOk runs directly with a null command.
    /// </summary>
    void OnClickEquipGradeBtn(GameObject go)
    {
        if (mEquipTabID <= 0)
        {
            CommonTip.PushMsg(STRDIC_TYPE.PushGradeEqup);
            return;
        }
        EquipGradeField CurEquipGrade = Table<EquipGradeField>.GetField(mEquipTabID);
        for (int Index = 0; Index < CurEquipGrade.mItemID.Length; ++Index)
        {
            // An entry whose item count is -1 is skipped.
            if (CurEquipGrade.mItemNum[Index] == -1)
            {
                continue;
            }
            int EquipMatNum = ItemOperate.GetItemNumByItemId((uint)CurEquipGrade.mItemID[Index]);
            if (EquipMatNum < CurEquipGrade.mItemNum[Index])
            {
                CommonTip.PushMsg(STRDIC_TYPE.ItemCountNotEnough);
                return;
            }
        }
		bool bShowNormal	= false;
		CommonCurrencyCmd changeCmd		= new CommonCurrencyCmd();
		changeCmd.SetType(CurrencyLogicType.CULOGIC_EQUIP_GRADE);
		changeCmd.SetArgs(OnExChangeOk , (int)mEquipTabID);
		// compare money curreance
        for (int Index = 0; Index < CurEquipGrade.mCurrency.Length; ++Index)
        {
            if (CurEquipGrade.mCurrency[Index] == -1)
            {
                continue;
            }
            if (CurEquipGrade.mCurrency[Index] == (int)(CurrencyType.WAFER))
            {
                if (CurEquipGrade.mCost[Index] > Player.PlayerBase.GetCurrencyCount(CurrencyType.WAFER))
                {
                    CommonTip.PushMsg(STRDIC_TYPE.WaferNotEnough);
                    return;
                }
            }
			else
			{
				changeCmd.AddCost((CurrencyType)CurEquipGrade.mCurrency[Index],(uint) CurEquipGrade.mCost[Index]);
				bShowNormal		= true;
			}
        }
		if (bShowNormal)
		{
			CurrencyExProxy.UseCurrency(changeCmd);
		}
		else
		{
			OnExChangeOk(null);
		}
    }
    /// <summary>
    /// Applies the upgrade locally: item costs go to ItemOperate.ModifyItemNum and wafer costs are
    /// taken here, while other currencies are not touched. Only when ItemOperate.EquipGrade returns
    /// true does it send the UpGrade request, report the achievement for a mounted item, show the
    /// success UI and sound, and refresh via GradeSuccFulsh; the CRC message is sent either way.
    /// </summary>
    void OnExChangeOk(CommonCurrencyCmd cmd)
    {
		//由代理执行扣费操作
        EquipGradeField CurEquipGrade = Table<EquipGradeField>.GetField(mEquipTabID);
        for (int Index = 0; Index < CurEquipGrade.mItemID.Length; ++Index)
        {
            if (CurEquipGrade.mItemNum[Index] == -1)
            {
                continue;
            }
            ItemOperate.ModifyItemNum((uint)CurEquipGrade.mItemID[Index], (uint)CurEquipGrade.mItemNum[Index]);
        }
        for (int Index = 0; Index < CurEquipGrade.mCurrency.Length; ++Index)
        {
            if (CurEquipGrade.mCurrency[Index] == -1)
            {
                continue;
            }
            if (CurEquipGrade.mCurrency[Index] == (int)(CurrencyType.WAFER))
            {
                Player.PlayerBase.ReduceCurrency(CurrencyType.WAFER, (uint)CurEquipGrade.mCost[Index]);
            }
        }
        if (ItemOperate.EquipGrade(mEquipGUID, mIsPackage))
        {
            CGReqEquipPlay msg = new CGReqEquipPlay();
            msg.PlayType = (byte)CGReqEquipPlay.EquipPlayType.UpGrade;
            msg.EquipGuid = mEquipGUID;
            Player.SendMessage(msg, Player.GameSession);

            EquipArchive CurEquip = null;
            if (mIsPackage)
            {
                CurEquip = ItemOperate.GetEquipArchiveByGUID(mEquipGUID);
            }
            else
            {
                CurEquip = ItemOperate.GetShipEquipArchiveByGUID(mEquipGUID);
            }
            // An mShipGUID above 0 means the item sits on a ship, and that ship's GUID goes with
            // the achievement event.
            if (CurEquip.mShipGUID.Value > 0)
            {
                Player.AchievementsEvent(ACHIEVEMENT_EVENT.ACHIEVEMENT_EQUIP, 0, CurEquip.mShipGUID.Value);
            }
            UIMgr.GetInstence().ShowUI(PathConfig.SuccesUI);
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smagic_Levelup;
            PlayNormalSound.sui_AudioSource.audio.Play();
            GradeSuccFulsh();
        }
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_EQUIP_GRADE);
    }
    /// <summary>
    /// Resets the upgrade tab to nothing selected: previews cleared, cost slots hidden, GUID and
    /// table ID zeroed. It also gives the upgrade tab button Enable(false), as the upgrade tab is
    /// the default active one, and grays the skill tab images below the open level.
    /// </summary>
    void Clear()
    {
        OldEquip.GetComponent<EquipGradeEquip>().Clear();
        NewEquip.Clear();
        foreach (GameObject go in CostMoney)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in CostItem)
        {
            go.SetActive(false);
        }
        mEquipGUID	= 0;
        mEquipTabID	= 0;
		uiEquipUpBtn.Enable(false);
        uint OpenLv = GameConfigField.GetValue(GameConfigKeys.EquipSkillOpenLevel);
        if (Player.PlayerBase.muLevel < OpenLv)
        {
            GameTool.SetImgGray(uiEquipSkillChangeBtnImg	, true);
            GameTool.SetImgGray(uiEquipSkillCopyBtnImg		, true);
        }
    }

	// ============================= 装备技能刷新 ============================================

	void FlushGradeEquipInfoSkillChange(long	EquipGUID, bool IsPackage)
	{
		// 首先找到装备，并判定装备类型是否是橙色
		EquipArchive	equip						= GetEquipArchive(EquipGUID, IsPackage);

		// Only orange items with a skill ID above 0 can be rerolled, and both failures show the
		// same orange-only tip. On success the item becomes mSkillChangeEquip, the panel is
		// redrawn, and the page is gated until PanelLoader calls back.
		if (equip == null)
		{
			return ;
		}
		EquipField		equipField		= Table<EquipField>.GetField(equip.mEquipTabID);
		if (equipField.mColorType != EquipColorLevel.Orange)
		{
			// PushMsg Tips ! Only orange equip can changed
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillChangeOnlyOrange));
			return ;
		}

		int			SkillID		= equip.mSkillID;
		if (SkillID <= 0)
		{
			// PushMsg Tips
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillChangeOnlyOrange));
			return ;
		}
		mSkillChangeEquip			= equip;
		InitEquipSkillChangeState(equip);
		// 更新装备图片
		uiSkillChangeEquip.GetComponent<EquipGradeEquip>().ShowGradeEquip(EquipGUID, IsPackage);
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
        gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;
        mBLoadSucc = false;
	}
	// 初始化装备切换界面
	void InitSkillChangePage()
	{
		// With no item the page is blanked and the confirm button hidden; with one, only the
		// current skill text is refreshed, and the pending skill and cost panels are left as they
		// were.
		if (mSkillChangeEquip == null)
		{
			// 清空
			uiCurSkillInfo.text			= string.Empty;
			uiNextSkillInfo.text		= string.Empty;
			uiSkillChangeOreState.SetActive(false);
			uiSkillChangeTokenState.SetActive(false);
			uiEnsureExchangeBtn.SetActive(false);
		}
		else
		{
			// 刷新
			int			equipSkillID		= mSkillChangeEquip.mSkillID;
			EquipSpellField		skillField		= Table<EquipSpellField>.GetField(equipSkillID);
			uiCurSkillInfo.text		= skillField.mStrTips + skillField.mStrExTips;
		}

	}

	// 矿石刷新按钮
	void OnEquipSkillFreshOre(GameObject go)
	{
		if (!CheckClickTime())
		{
			return ;
		}
		// 是否可以刷新
		uint	nCurTime			= Player.GetCurServerTime();
		uint	nNeedMoneyType		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeNormalMoneyType);
		uint	nNeedMoneyCount		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeNormalMoneyCount);
		

		CommonCurrencyCmd	useMoneyCmd		= new CommonCurrencyCmd();
		useMoneyCmd.SetType(CurrencyLogicType.CULOGIC_EQUIPSKILL_FRESH);
		useMoneyCmd.SetArgs(SkillChangeFreshUseMoneyEnsure, SkillChangeType.OreChange, nCurTime);
		useMoneyCmd.AddCost((CurrencyType)nNeedMoneyType, nNeedMoneyCount);
		CurrencyExProxy.UseCurrency(useMoneyCmd);
	}
	// 消耗通宝刷新
	void OnEquipSkillFreshToken(GameObject go)
	{
		if (!CheckClickTime())
		{
			return ;
		}

		// The token reroll asks for confirmation first; the dialog text carries the configured
		// token cost, and the dialog is given PlayFlag.PLay_EquipSkillFresh.
		uint	nMoneyCount			= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeCDMoneyCount);
		string	strTips				= string.Format(StrDicField.GetStr(STRDIC_TYPE.EquipSkillFreshEnsureTip), nMoneyCount);
		AgainToVerify.ShowVerifyInfo(strTips, CallBackSkillFreshEnsure, SettingMgr.PlayFlag.PLay_EquipSkillFresh);
		return ;
	}

	void CallBackSkillFreshEnsure(GameObject go)
	{
		AgainToVerify.CloseVerifyUI();
		// Same command shape as the ore path, but with the CD money type and count, TokenChange as
		// mode, and SetIsNormalShow(false).
		uint	nNeedMoneyType		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeCDMoneyType);			// 类型是固定通宝
		uint	nNeedMoneyCount		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeCDMoneyCount);		
		uint	nCurTime			= Player.GetCurServerTime();
		
		CommonCurrencyCmd	useMoneyCmd		= new CommonCurrencyCmd();
		useMoneyCmd.SetType(CurrencyLogicType.CULOGIC_EQUIPSKILL_FRESH);
		useMoneyCmd.SetArgs(SkillChangeFreshUseMoneyEnsure, SkillChangeType.TokenChange , nCurTime);
		useMoneyCmd.SetIsNormalShow(false);
		useMoneyCmd.AddCost((CurrencyType)nNeedMoneyType, nNeedMoneyCount);

		CurrencyExProxy.UseCurrency(useMoneyCmd);		
	}
	// 刷新回调
	void SkillChangeFreshUseMoneyEnsure(CommonCurrencyCmd cmd)
	{
		// Payment callback for both reroll kinds; argument 0 is the mode and argument 1 the server
		// time captured at click.
		SkillChangeType		nOldSkillChangeType	= cmd.GetArg<SkillChangeType>(0);
		uint				nOldSkillTime		= cmd.GetArg<uint>(1);
		uint				nCurTime			= Player.GetCurServerTime();
		// 判定刷新类型是否相同，如果不相同则提示并取消扣费
		SkillChangeType		nCurSkillChangeType	= GetCurSkillChangeType(nCurTime);
		// If the mode differs now, e.g. a token payment completing after UpdateCheckSkillFreshCD
		// reset the count to 0, the payment is cancelled through CancelUseCurrency and nothing is
		// rolled.
		if (nCurSkillChangeType != nOldSkillChangeType)
		{
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillChangeResFreshed));
			CurrencyExProxy.CancelUseCurrency();
			return ;
		}
		// 刷技能
		uint		nSkillPoolKey		= GetSkillChangePool(nOldSkillTime);
		// The rolled skill is only stored as pending in MD_EQUIP_SKILL_NEXT_SKILLID; the item
		// keeps its skill until the change is confirmed.
		int			nNewSkillID			= ItemOperate.CalcEquipRandSkillFromPool((int)nSkillPoolKey, RandomSeedType.eRST_EQUIP_PLAY);
		Player.PlayerBase.SetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_SKILLID, nNewSkillID);

		// Each ore reroll restarts the cooldown from the click time and adds one to the count.
		// Example: CD 3600, limit 3, click at 1000 with count 2: next time becomes 4600 and count
		// 3, so the mode turns to token and the token panel replaces the ore panel; UpdateShow
		// then shows the time left. A token reroll leaves both values unchanged.
		if (nOldSkillChangeType == SkillChangeType.OreChange)
		{
			// 更新MD
			uint		nSkillTimeNeed		= GameConfigField.GetValue(GameConfigKeys.EquipSkillChangeCD);
			Player.PlayerBase.SetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_TIME, nOldSkillTime + nSkillTimeNeed);

			int			nSkillChangeTime	= Player.PlayerBase.GetPlayerMD(GameMD.MD_EQUIP_SKILL_CHANGE_TIMES);
			nSkillChangeTime++;
			Player.PlayerBase.SetPlayerMD(GameMD.MD_EQUIP_SKILL_CHANGE_TIMES, nSkillChangeTime);
			// 判定选择是否要改变
			SkillChangeType		nSkillChangeType		= GetCurSkillChangeType(nOldSkillTime);		

			if (nSkillChangeType == SkillChangeType.TokenChange)
			{
				//改为立即刷新冷却显示
				SkillChangeInitTokenState(nOldSkillTime);
			}
		}
		EquipSpellField		skillField			= Table<EquipSpellField>.GetField(nNewSkillID);
		// The reroll panel now shows the newly rolled pending skill.
		uiNextSkillInfo.text	= skillField.mStrTips + skillField.mStrExTips;

		// 发送协议
		CGReqEquipPlay	msg			= new CGReqEquipPlay();
		msg.PlayType				= (byte)CGReqEquipPlay.EquipPlayType.FreshSkill;
		// The request carries the click time, the same time the cooldown was computed from.
		msg.ClientTime				= nOldSkillTime;

		Player.SendMessage(msg, Player.GameSession);

		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_EQUIP_SKILL_FRESH);

		UpdateShow(nCurTime);
	}

	// 更换技能按钮
	void OnEquipSkillChangeEnsure(GameObject go)
	{
		// 检测是否已经指定下一个技能号
		int			nNextSkillId		= Player.PlayerBase.GetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_SKILLID);
		// Nothing can be applied until a reroll has stored a pending skill.
		if (nNextSkillId <= 0)
		{
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillChangeMustCreateSkill));
			return ;
		}
		
		string		strTips				= StrDicField.GetStr(STRDIC_TYPE.EquipSkillChangeEnsureTip);
		AgainToVerify.ShowVerifyInfo(strTips, CallBackSkillChangeEnsure, SettingMgr.PlayFlag.PLay_EquipSkillChange);
		return ;
	}

	void CallBackSkillChangeEnsure(GameObject go)
	{
        AgainToVerify.CloseVerifyUI();
		// Expects mSkillChangeEquip to be set. A pending skill equal to the current one is
		// rejected and stays pending; otherwise it is written to the item, the pending value is
		// reset to 0, the panel is redrawn, and ChangeSkill is sent with the item's GUID.
		int			nNextSkillId		= Player.PlayerBase.GetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_SKILLID);
		if (mSkillChangeEquip.mSkillID == nNextSkillId)
		{
			// PushMsg result is Same Tips
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillChangeSkillEquial));
			return ;
		}
		mSkillChangeEquip.mSkillID			= nNextSkillId;
		Player.PlayerBase.SetPlayerMD(GameMD.MD_EQUIP_SKILL_NEXT_SKILLID, 0);
		InitEquipSkillChangeState(mSkillChangeEquip);
		// 发送协议
		CGReqEquipPlay	msg					= new CGReqEquipPlay();
		msg.PlayType						= (byte)CGReqEquipPlay.EquipPlayType.ChangeSkill;
		msg.EquipGuid						= mSkillChangeEquip.mEquipGUID.Value;
		msg.ClientTime						= Player.GetCurServerTime();

		Player.SendMessage(msg, Player.GameSession);

		// PushMsg
		CommonTip.PushMsg(STRDIC_TYPE.EquipSkilChangeSucc);
	}

	// =============================================== 装备技能继承 ==================================
	void FlushEquipSkillCopy(long EquipGUID, bool IsPackage)
	{
		// Fills the copy slots in order: with both empty the pick becomes the source, with only
		// the source filled it becomes the target, and with only the target filled it becomes the
		// source. Picking the item already in the other slot, or picking while both are full, is
		// refused with a tip; the Add methods can still reject a pick, yet every path that reaches
		// the end gates the panel on PanelLoader.
		EquipArchive	curEquip	= GetEquipArchive(EquipGUID, IsPackage);
		if (curEquip == null)
		{
			return ;
		}

		if (mSkillCopyNewEquip != null && mSkillCopyOldEquip != null)
		{
			// push tips(Plese cancel one equip first)
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopyPleaseClearOne));
			return ;
		}
		else if (mSkillCopyNewEquip == null && mSkillCopyOldEquip == null)
		{
			SkillCopyAddOldEquip(curEquip);
		}
		else if (mSkillCopyNewEquip == null)
		{
			if (EquipGUID == mSkillCopyOldEquip.mEquipGUID.Value)
			{
				CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopyChooseEquial));
				return ;
			}
			SkillCopyAddNewEquip(curEquip);
		}
		else if (mSkillCopyOldEquip == null)
		{
			if (EquipGUID == mSkillCopyNewEquip.mEquipGUID.Value)
			{
				CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopyChooseEquial));
				return ;
			}
			SkillCopyAddOldEquip(curEquip);
		}

		if (gameObject.GetComponent<PanelLoader>() == null)
		{
			gameObject.AddComponent<PanelLoader>();
		}
		gameObject.GetComponent<PanelLoader>().onCallback	= LoadSucc;
		mBLoadSucc														= false;

	}
	// 初始化技能继承清空界面
	void InitSkillCopyPage()
	{
		// With both slots empty the cost shows the configured currency icon and 0 and the panel is
		// gated; then the skill text of each filled slot is redrawn.
		if (mSkillCopyNewEquip == null && mSkillCopyOldEquip == null)
		{
			uint		useMoneyType		= GameConfigField.GetValue(GameConfigKeys.EquipSkillCopyMoneyType);
			uint		useMoneyNum			= 0;

			CurrencyField	curreancField	= Table<CurrencyField>.GetField(useMoneyType);

			UIResHelper.SetSpriteImg(uiSkillCopyUseMoneyType, curreancField.mStrAtlas, curreancField.mStrSpriteName);
			uiSkillCopyUseMoneyNum.text			= useMoneyNum.ToString();

			if (gameObject.GetComponent<PanelLoader>() == null)
			{
				gameObject.AddComponent<PanelLoader>();
			}
			gameObject.GetComponent<PanelLoader>().onCallback	= LoadSucc;
			mBLoadSucc															= false;
		}

		if (mSkillCopyNewEquip != null)
		{
			int			skillId				= mSkillCopyNewEquip.mSkillID;
			EquipSpellField		skillField	= Table<EquipSpellField>.GetField(skillId);
			uiSkillCopyNewInfo.text			= skillField.mStrTips;
		}
		if (mSkillCopyOldEquip != null)
		{
			int			skillId				= mSkillCopyOldEquip.mSkillID;
			EquipSpellField		skillField	= Table<EquipSpellField>.GetField(skillId);
			uiSkillCopyOldInfo.text			= skillField.mStrTips;
		}
	}
	// 执行技能继承
	void SkillCopyEnsure(GameObject go)
	{
		// 判定是否选择了两个装备
		if (mSkillCopyNewEquip == null || mSkillCopyOldEquip == null)
		{
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopySelectEquip));
			return ;
		}

		// 判断是否能够交换，如果无技能或技能相等则不可以
		int			nSourSkillID	= mSkillCopyOldEquip.mSkillID;		// 被继承的装备
		int			nTargtSkillID	= mSkillCopyNewEquip.mSkillID;		// 继承后的装备

		// Copying a skill ID the target already has is refused before any cost is shown.
		if (nTargtSkillID == nSourSkillID)
		{
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopySkillEquial));
			return ;
		}

		// The cost comes from the target item's use level; the dialog text receives cost, source
		// name and target name in that order.
		uint		nEquipCost		= SkillCopyGetNeedMoneyCount(mSkillCopyNewEquip);
		EquipField	nOldEquipField	= Table<EquipField>.GetField(mSkillCopyOldEquip.mEquipTabID);
		string		strOldName		= nOldEquipField.mEquipName;
		EquipField	nNewEquipField	= Table<EquipField>.GetField(mSkillCopyNewEquip.mEquipTabID);
		string		strNewName		= nNewEquipField.mEquipName;

		string	strTips				= string.Format(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopyEnsureTip), nEquipCost, strOldName, strNewName);
		AgainToVerify.ShowVerifyInfo(strTips, CallBackSkillCopyEnsure, SettingMgr.PlayFlag.PLay_EquipSkillCopy);
	}

	void CallBackSkillCopyEnsure(GameObject go)
	{
        AgainToVerify.CloseVerifyUI();
		// Recomputes the cost from the current target, then pays through CurrencyExProxy with
		// CallBackSkillCopyMoneyUse as the callback.
		uint		nEquipCostType	= GameConfigField.GetValue(GameConfigKeys.EquipSkillCopyMoneyType);
		uint		nEquipCostCount	= SkillCopyGetNeedMoneyCount(mSkillCopyNewEquip);

		CommonCurrencyCmd	changeCmd	= new CommonCurrencyCmd();
		changeCmd.SetType(CurrencyLogicType.CULOGIC_EQUIPSKILL_COPY);
		changeCmd.SetArgs(CallBackSkillCopyMoneyUse);
		changeCmd.AddCost((CurrencyType)nEquipCostType, nEquipCostCount);

		CurrencyExProxy.UseCurrency(changeCmd);

	}

	void CallBackSkillCopyMoneyUse(CurrencyCommand cmd)
	{
		// Either slot may have been cleared while the payment ran; then nothing is copied.
		if (mSkillCopyNewEquip == null || mSkillCopyOldEquip == null)
		{
			return ;
		}
		int			nSourSkillID	= mSkillCopyOldEquip.mSkillID;		// 被继承的装备

		// 给新装备赋值
		mSkillCopyNewEquip.mSkillID	= nSourSkillID;
		EquipSpellField		skillField			= Table<EquipSpellField>.GetField(nSourSkillID);
		uiSkillCopyNewInfo.text					= skillField.mStrTips;

		// 发送协议
		CGReqEquipPlay		msg					= new CGReqEquipPlay();
		msg.PlayType							= (byte)CGReqEquipPlay.EquipPlayType.InheritSkill;
		msg.EquipGuid							= mSkillCopyOldEquip.mEquipGUID.Value;
		msg.InheritEquipGuid					= mSkillCopyNewEquip.mEquipGUID.Value;
		msg.ClientTime							= Player.GetCurServerTime();

		Player.SendMessage(msg, Player.GameSession);


		CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_EQUIP_SKILL_COPY);

		// PushMsg tips copy sucess
		CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkilCopySucc));


	}
	// 清空旧装备
	void SkillCopyClearOldEquip(GameObject go)
	{
		// Clears the source slot and its display; the cost label stays, as the cost depends only
		// on the target.
		mSkillCopyOldEquip				= null;
		uiSkillCopyOldEquip.gameObject.SetActive(false);
		uiSkillCopyOldInfo.text			= string.Empty;
		uiSkillOldpotential.atlas		= null;
		uiSkillOldpotential.spriteName	= null;
		uiSkillCopyExOldBtn.gameObject.SetActive(false);
		uiSkillChangeOldName.text		= string.Empty;
		uiSkillChangeOldType.text		= string.Empty;
	}
	// 清空新装备
	void SkillCopyClearNewEquip(GameObject go)
	{
		// Clears the target slot, and the cost label goes back to "0" because no target means no
		// cost figure.
		mSkillCopyNewEquip				= null;
		uiSKillCopyNewEquip.gameObject.SetActive(false);
		uiSkillCopyNewInfo.text			= string.Empty;
		uiSkillNewpotential.atlas		= null;
		uiSkillNewpotential.spriteName	= null;
		uiSkillCopyExNewBtn.gameObject.SetActive(false);
		uiSkillChangeNewName.text		= string.Empty;
		uiSkillChangeNewType.text		= string.Empty;
		uiSkillCopyUseMoneyNum.text		= "0";
	}
	// 添加旧装备
	void SkillCopyAddOldEquip(EquipArchive equip)
	{
		// Rejects items with no skill or that are not orange, then requires the same mEquipType as
		// the target when one is set, naming the target's position in the tip. mSkillCopyOldEquip
		// is set only after every check passes, so a rejected pick leaves the slot as it was.
		uint			curTabId		= equip.mEquipTabID;
		EquipField		curEquipField	= Table<EquipField>.GetField(curTabId);
		int				curSkillID		= equip.mSkillID;

		if (curSkillID <= 0 || curEquipField.mColorType != EquipColorLevel.Orange)
		{
			// Push Tips  Ony Orange
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopyOnlyOrange));
			return ;
		}

		if (mSkillCopyNewEquip != null)
		{
			int		curEquipPos	= curEquipField.mEquipType;
			uint	nNewEquipId	= mSkillCopyNewEquip.mEquipTabID;
			EquipField	newEquipField	= Table<EquipField>.GetField(nNewEquipId);
			int		nNewEquipPos	= newEquipField.mEquipType;
			
			if (curEquipPos != nNewEquipPos)
			{
				// Push Tips PosNotSame
				string		strPos		= GetPosName(nNewEquipPos);
				CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopyNotSamePos), strPos));
				return ;
			}
		}
		

		EquipSpellField		skillField		= Table<EquipSpellField>.GetField(curSkillID);
		uiSkillCopyOldEquip.gameObject.SetActive(true);
		UIResHelper.SetSpriteImg(uiSkillCopyOldEquip, curEquipField.mEquipAltasName, curEquipField.mImageName);
		// A SpriteLoader that no PanelLoader has applied yet is reused with this item's potential
		// icon; clearing only nulls the atlas.
		{
			// GetEquipCapableAtlas turns the item's potential value into an atlas path and sprite
			// name, which go to a SpriteLoader on the potential sprite, added when absent.
			int		nEquipLvUpCapable	= ItemOperate.GetEquipLvUpCapable(equip);
			string atlapath		= string.Empty;
			string spriteName	= string.Empty;
			string strColor		= string.Empty;
			ItemOperate.GetEquipCapableAtlas(nEquipLvUpCapable,out atlapath,out spriteName,out strColor);
			SpriteLoader g_spriteloader		= uiSkillOldpotential.gameObject.GetComponent<SpriteLoader>();
			if (null == g_spriteloader)
				g_spriteloader				= uiSkillOldpotential.gameObject.AddComponent<SpriteLoader>();
			g_spriteloader.atlasPath		= atlapath;
			g_spriteloader.spriteName		= spriteName;
		}
		uiSkillCopyOldInfo.text			= skillField.mStrTips;
		uiSkillCopyExOldBtn.gameObject.SetActive(true);
		// mColor is prefixed to the equipment name in the label.
		uiSkillChangeOldName.text		= curEquipField.mColor + curEquipField.mEquipName;
		uiSkillChangeOldType.text		= GetPosName(curEquipField.mEquipType);

		mSkillCopyOldEquip				= equip;
	}

	// 添加新装备
	void SkillCopyAddNewEquip(EquipArchive equip)
	{
		// Mirrors SkillCopyAddOldEquip for the target slot, checking against the source's
		// mEquipType, and also updates the cost label once the slot is set.
		uint			curTabId		= equip.mEquipTabID;
		EquipField		curEquipField	= Table<EquipField>.GetField(curTabId);
		int				curSkillID		= equip.mSkillID;
		
		if (curSkillID <= 0 || curEquipField.mColorType != EquipColorLevel.Orange)
		{
			// Push Tips  Ony Orange
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopyOnlyOrange));
			return ;
		}

		if (mSkillCopyOldEquip != null)
		{
			int		curEquipPos	= curEquipField.mEquipType;
			uint	nOldEquipId	= mSkillCopyOldEquip.mEquipTabID;
			EquipField	oldEquipField	= Table<EquipField>.GetField(nOldEquipId);
			int		nOldEquipPos	= oldEquipField.mEquipType;
			
			if (curEquipPos != nOldEquipPos)
			{
				// Push Tips PosNotSame
				string		strPos		= GetPosName(nOldEquipPos);
				CommonTip.PushMsg(string.Format(StrDicField.GetStr(STRDIC_TYPE.EquipSkillCopyNotSamePos), strPos));
				return ;
			}
		}

		EquipSpellField		skillField		= Table<EquipSpellField>.GetField(curSkillID);
		uiSKillCopyNewEquip.gameObject.SetActive(true);
		UIResHelper.SetSpriteImg(uiSKillCopyNewEquip, curEquipField.mEquipAltasName, curEquipField.mImageName);
		{
            int nEquipLvUpCapable = ItemOperate.GetEquipLvUpCapable(equip);
            string atlapath = string.Empty;
            string spriteName = string.Empty;
            string strColor = string.Empty;
            ItemOperate.GetEquipCapableAtlas(nEquipLvUpCapable, out atlapath, out spriteName, out strColor);
            SpriteLoader g_spriteloader = uiSkillNewpotential.gameObject.GetComponent<SpriteLoader>();
            if (null == g_spriteloader)
                g_spriteloader = uiSkillNewpotential.gameObject.AddComponent<SpriteLoader>();
			g_spriteloader.atlasPath		= atlapath;
			g_spriteloader.spriteName		= spriteName;
		}
		uiSkillCopyNewInfo.text			= skillField.mStrTips;
		uiSkillCopyExNewBtn.gameObject.SetActive(true);
		uiSkillChangeNewName.text		= curEquipField.mColor + curEquipField.mEquipName;
		uiSkillChangeNewType.text		= GetPosName(curEquipField.mEquipType);

		mSkillCopyNewEquip				= equip;

		// An item with use level 45 falls in the above-40 band, so the label shows the
		// EquipSkillCopyMoneyNumLv5 value.
		uint	nNeedMoney				= SkillCopyGetNeedMoneyCount(mSkillCopyNewEquip);
		uiSkillCopyUseMoneyNum.text		= nNeedMoney.ToString();
	}

	// 显示装备tips
	void EquipSkillCopyOldOnClick(GameObject go)
	{
		// A click on an empty slot does nothing.
		if (mSkillCopyOldEquip != null)
		{
			EquipToolTip.ShowToolTip(mSkillCopyOldEquip);
		}
	}

	void EquipSkillCopyNewOnClick(GameObject go)
	{
		if (mSkillCopyNewEquip != null)
		{
			EquipToolTip.ShowToolTip(mSkillCopyNewEquip);
		}
	}

	/// <summary>
	/// Cost band by use level: above 60 uses Lv7, above 50 Lv6, and so on down to 10 or below for
	/// Lv1; a null item costs 0. Level 60 is not above 60, so it takes Lv6, while 61 takes Lv7.
	/// </summary>
	uint SkillCopyGetNeedMoneyCount(EquipArchive equip)
	{
		if (equip == null)
		{
			return 0;
		}
		uint	nEquipId	= equip.mEquipTabID;
		EquipField	equipField	= Table<EquipField>.GetField(nEquipId);

		int		nUseLvCheck	= equipField.mUseLevel;
		GameConfigKeys		nCheckKey	= GameConfigKeys.EquipSkillCopyMoneyNumLv7;
		if (nUseLvCheck > 60)
		{
			nCheckKey = GameConfigKeys.EquipSkillCopyMoneyNumLv7;
		}
		else if (nUseLvCheck > 50)
		{
			nCheckKey = GameConfigKeys.EquipSkillCopyMoneyNumLv6;
		}
		else if (nUseLvCheck > 40)
		{
			nCheckKey = GameConfigKeys.EquipSkillCopyMoneyNumLv5;
		}
		else if (nUseLvCheck > 30)
		{
			nCheckKey = GameConfigKeys.EquipSkillCopyMoneyNumLv4;
		}
		else if (nUseLvCheck > 20)
		{
			nCheckKey = GameConfigKeys.EquipSkillCopyMoneyNumLv3;
		}
		else if (nUseLvCheck > 10)
		{
			nCheckKey = GameConfigKeys.EquipSkillCopyMoneyNumLv2;
		}
		else
		{
			nCheckKey = GameConfigKeys.EquipSkillCopyMoneyNumLv1;
		}
		uint		nCheckValue	= GameConfigField.GetValue(nCheckKey);
		return nCheckValue;
	}
	/// <summary>
	/// Package lookup when isPacket is true, ship-mounted lookup otherwise, the same split the
	/// other lookups in this class use.
	/// </summary>
	EquipArchive GetEquipArchive(long nGUID, bool isPacket)
	{
		EquipArchive		equip	= null;
		if (isPacket)
		{
			equip				= ItemOperate.GetEquipArchiveByGUID(nGUID);
		}
		else
		{
			equip				= ItemOperate.GetShipEquipArchiveByGUID(nGUID);
		}
		return equip;
	}

	/// <summary>
	/// Maps slot types 0 to 4 to the EquipPos1 to EquipPos5 strings; any other value gives an empty
	/// string.
	/// </summary>
	string GetPosName(int pos)
	{
		string		strPos	= string.Empty;
		if (pos == 0)
		{
			strPos			= StrDicField.GetStr(STRDIC_TYPE.EquipPos1);
		}
		else if (pos == 1)
		{
			strPos			= StrDicField.GetStr(STRDIC_TYPE.EquipPos2);
		}
		else if (pos == 2)
		{
			strPos			= StrDicField.GetStr(STRDIC_TYPE.EquipPos3);
		}
		else if (pos == 3)
		{
			strPos			= StrDicField.GetStr(STRDIC_TYPE.EquipPos4);
		}
		else if (pos == 4)
		{
			strPos			= StrDicField.GetStr(STRDIC_TYPE.EquipPos5);
		}
		return strPos;
	}
	
}
