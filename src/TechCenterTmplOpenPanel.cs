/*
 * Shows one tech-center entry for a technology. At level 0 it lists what unlocking needs and
 * costs; above 0 it lists what the next level-up needs and costs. SetInfo on the base class stores
 * the building and tech, reads the saved level and calls OnShow. OnShow loads the open, level-up
 * and troop table rows in InitData, then the condition methods fill the labels. Each failing check
 * passes false to SetIsCanOp, and a later passing check cannot undo that until the next InitData.
 * This one flag sets the grey image, the level-up flag and whether a click opens a confirm window.
 * A tech-change event rereads the saved level and rebuilds the display when it has changed.
 */
using UnityEngine;

public class TechCenterTmplOpenPanel : TechCenterTmplPanel {

	// 标题
	public UILabel titleLabel;
	
	// 时间
	public UILabel timeLabel;
	
	/// <summary>
	/// Cost label for slot 1, compared with the MONEY balance; slot 2 is compared with ORE and slot
	/// 3 with SENIORORE.
	/// </summary>
	public UILabel moneyLabel1;
	
	public UILabel moneyLabel2;
	
	public UILabel moneyLabel3;
	
	// 开启条件
	public UILabel openConditionLabel;
	
	// 建造的科技兵种图片
	public UISprite troopImgSprite;
	
	// 物品的图标
	public UISprite item1ImgSprite;
	public UISprite item2ImgSprite;
	
	// 物品消耗
	public UILabel item1Label;
	public UILabel item2Label;
	
	/// <summary>
	/// Item slot roots, switched on and off together with objItem1Bg and objItem2Bg by SetItemInfo.
	/// </summary>
	public GameObject item1Obj;
	public GameObject item2Obj;
	
	// 开启条件
	public GameObject conditionPanel;
	
	// 已经开启的界面
	public GameObject hasOpenPanel;
	
	/// <summary>
	/// Containers for the three cost labels, hidden when a cost is zero; in level-up mode they are
	/// also hidden when the entry is blocked or the tech levels up automatically.
	/// </summary>
	public GameObject objMoney1;
	
	public GameObject objMoney2;
	
	public GameObject objMoney3;
	
	public GameObject objTroopInfo;
	
	public GameObject timeobj;
	
	public GameObject objItem1Bg;
	
	public GameObject objItem2Bg;
	
	/// <summary>
	/// Hidden before unlock; in level-up mode it shows only while the entry can still be operated.
	/// </summary>
	public GameObject objLvupFlag;
	
	/// <summary>
	/// Hidden together with timeobj at max level or for auto-levelling techs.
	/// </summary>
	public GameObject objBgLine;
	
	// 开启的科技升级表
	private TechOpenUpField mTechOpenTab;
	// 科技升级表
	private TechLevelUpField mTechLvUpTab;
	
	// 兵种的科技表
	private ChildShipField mTroopTab;
	
	private bool mbInit = false;
	
	/// <summary>
	/// Latch for the current refresh: InitData resets it to true, and once SetIsCanOp sets it to
	/// false no later call changes it until the next InitData.
	/// </summary>
	private bool mbIsCanOp = true;
	
	/// <summary>
	/// Unlike RefreshUI, this also sets the picture and finishes with mbInit = true.
	/// </summary>
	protected override void OnShow() {
		// 初始化数据
		InitData();
		
		// 显示名字
		ShowName();
		
		// 显示图片
		ShowTroopImg();
		
		// Level 0 means not unlocked (no archive or a zero saved level), so the unlock
		// requirements are shown; otherwise the next level-up's requirements.
		if (mTechLv > 0) {
			// 显示等级条件
			ShowLvUpCondition();	
		} else {
			// 显示开启条件
			ShowOpenCondition();
		}
		
		// Runs after the condition methods so that an upgrade or unlock already in progress
		// replaces whatever hint they wrote.
		RefreshTechState();
		
		mbInit = true;
	}
	
	/// <summary>
	/// Called when a tech-change event finds a new level; rereads the tables for that level and
	/// redraws the name and conditions.
	/// </summary>
	private void RefreshUI() {
		// 初始化数据
		InitData();
		
		// 显示名字
		ShowName();
				
		if (mTechLv > 0) {
			// 显示等级条件
			ShowLvUpCondition();	
		} else {
			// 显示开启条件
			ShowOpenCondition();
		}
		
		RefreshTechState();
	}
	
	#region 监听科技升级相关事件
	
	/// <summary>
	/// The handler is registered only while the component is enabled, and OnDisable removes it, so
	/// a disabled panel does not react to tech changes.
	/// </summary>
	void OnEnable() {
		EventMgr.RegisterEvent (EventEnum.OnTechChg, OnTechChg);
	}

	void OnDisable() {
		EventMgr.UnRegisterEvent (EventEnum.OnTechChg, OnTechChg);
	}
	
	/// <summary>
	/// While this tech is upgrading or unlocking, the item slots are redrawn with current counts
	/// and the in-progress hint is reapplied. The saved level is then reread (0 without an
	/// archive). Any change, such as an unlock taking it from 0 to 1, triggers a full RefreshUI.
	/// </summary>
	void OnTechChg(EventArgEx arg) {
		if (TechCenterDelegate.IsTechUping(mBuildGuid, mTechID)) {
			ShowLevelItemCondition();
			RefreshTechState();
		}
		else if (TechCenterDelegate.IsTechOping(mBuildGuid, mTechID)) {
			ShowOpenItemCondition();
			RefreshTechState();
		}
		TechnologyArchive archive = HomeData.GetTechnologyArchive(mTechID);
		int tmpLv = 0;
		if (archive != null) {
			tmpLv = (int)archive.muTechnologyLevel;
		}
		if (mTechLv != tmpLv) {
			mTechLv = tmpLv;
			RefreshUI();
		}
	}
	#endregion
	
	#region 设置提示信息
	/// <summary>
	/// Writes openConditionLabel only for an upgrade or unlock in progress, checking upgrade first;
	/// otherwise the condition methods' text stays.
	/// </summary>
	private void RefreshTechState() {
		if (TechCenterDelegate.IsTechUping (mBuildGuid, mTechID)) {
			openConditionLabel.text = StrDicField.GetStr (STRDIC_TYPE.TechUping_Tip);
		} else if (TechCenterDelegate.IsTechOping (mBuildGuid, mTechID)) {
			openConditionLabel.text = StrDicField.GetStr (STRDIC_TYPE.TechOpening_Tip);
		}
	}
	#endregion

	protected override void RegisterUIEvent () {
	}
	
	// 初始化数据
	private void InitData() {
		mTechOpenTab = Table<TechOpenUpField>.GetField(mTechID);
		
		// 得到兵种表的ID
		TechTroopsMapField troopMapTab = Table<TechTroopsMapField>.GetField(mTechID);
		
		// Rows are looked up by computed ids: troop row troopId*100+level and level-up row
		// mTechID*100+mTechLv. For example, troop 12 at tech level 0 reads row 1201, because level
		// 0 is shown as level 1. Tech 5 at level 3 reads level-up row 503.
		int troopId = troopMapTab.TroopsID;
		
		// 兵种的科技等级为0时，则显示的为默认等级为0的兵种
		int tmpTechLv = mTechLv > 0 ? mTechLv : mTechLv + 1;
		
		// 兵种数据
		mTroopTab = Table<ChildShipField>.GetField(troopId * 100 + tmpTechLv);
		
		// Cleared so that at level 0 no earlier level-up row is kept; IsMaxLv then reports false.
		mTechLvUpTab = null;
		if (mTechLv > 0) {
			mTechLvUpTab = Table<TechLevelUpField>.GetField(mTechID * 100 + mTechLv);
		}
		
		// 每次刷新重新判断是否可以操作
		mbIsCanOp = true;
		// Because the latch was just reset, this call ungreys the picture, and later failing
		// checks can grey it again.
		SetIsCanOp(true);
	}
	
	private void ShowName() {
		// 判断科技状态
		if (mTechLv <= 0) {
			// Before unlock, the troop name goes in front of the label's current text. After
			// unlock, the text is rebuilt as name, a space, the level word, a colon and the level,
			// e.g. ending ":3".
			SetLabelText (titleLabel, mTroopTab.mName + titleLabel.text);
		} else {
			SetLabelText(titleLabel, mTroopTab.mName + " " + StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + mTechLv);
		}
	}
	
	// 显示兵种信息
	private void ShowTroopImg () {
		if (mTechLv > 0) {
			// Unlocked techs use the second atlas/icon pair from the open table; locked ones use
			// the first.
			SetImg (troopImgSprite, mTechOpenTab.AtlasDir2, mTechOpenTab.IconImg2);
		} else {
			SetImg (troopImgSprite, mTechOpenTab.AtlasDir1, mTechOpenTab.IconImg1);	
		}
	}
	
	/// <summary>
	/// Callers pass each check's result; within one refresh, true never re-enables a blocked entry.
	/// </summary>
	private void SetIsCanOp(bool abOp) {
		// 当不可以操作后，就不能再设置了
		if (!mbIsCanOp) {
			return;
		}
		
		mbIsCanOp = abOp;
		
		// 达到最大等级后，科技图片不变灰
		if (IsMaxLv()) {
			SetImgGray(troopImgSprite, false);	
		} else {
			SetImgGray (troopImgSprite, !abOp);
		}
	}

	/// <summary>
	/// The level-up table marks max level with a NeedTime of -1 or less. Without a level-up row
	/// (level 0), the tech is never treated as maxed.
	/// </summary>
	private bool IsMaxLv () {
		if (mTechLvUpTab == null) {
			return false;
		} 
		return mTechLvUpTab.NeedTime <= -1;
	}
	
	private bool GetIsCanOp() {
		return mbIsCanOp;
	}
	
	#region 当没开启时
	private void ShowOpenCondition() {
		// The level-up flag never shows before unlock.
		objLvupFlag.SetActive(false);
		conditionPanel.SetActive(true);
		hasOpenPanel.SetActive(false);
		// 建造条件
		ShowOpenBuildCondition();
		
		// 资源消耗
		ShowOpenMoneyCondition();
		
		// 物品限制
		ShowOpenItemCondition();
		
		// 时间消耗
		ShowOpenTimeInfo();
	}

	void Start ()
	{ 
		// Wired once here, separately from the SetInfo/OnShow refreshes.
		UIEventListener.Get(objTroopInfo).onClick += OnClkTroopInfo;	
	}
	
	void OnClkTroopInfo(GameObject obj) {
		// 得到兵种表的ID
		TechTroopsMapField troopMapTab = Table<TechTroopsMapField>.GetField(mTechID);

		// The troop id is looked up at click time, so it follows the mTechID stored by the last
		// SetInfo.
		UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, 0, troopMapTab.TroopsID, false, -1);
	}
	#endregion
	
	#region 当已经开启时, 进行升级
	private void ShowLvUpCondition() {
		conditionPanel.SetActive(true);
		hasOpenPanel.SetActive(false);
		
		// 建造条件
		ShowLevelBuildCondition();
		
		// 资源消耗
		ShowLevelMoneyCondition ();
		
		// 物品限制
		ShowLevelItemCondition ();
		
		// 时间消耗
		ShowLevelTimeInfo();
		
		// Read after all the checks, so the flag shows only if none of them cleared the latch.
		objLvupFlag.SetActive(GetIsCanOp());
	}
	
	// 显示升级的建筑条件
	private void ShowLevelBuildCondition() {
		// 判断是否超过最大等级
		if (IsMaxLv()) {
			// At max level the hint shows in red and the entry is blocked; the auto-level and
			// building checks are skipped.
			SetLabelText(openConditionLabel, GetStrDicContent(STRDIC_TYPE.TechLvIsMax), true);
			SetIsCanOp(false);
			return;
		}
		
		// Auto-levelling techs show their tip without clearing the latch; the money, item and time
		// methods then hide their own parts.
		if (mTechLvUpTab.mbAutoLvUp) {
			SetLabelText(openConditionLabel, GetStrDicContent(STRDIC_TYPE.TechLvUpAutoTip), true);
			return;
		}
		
		// 研究中心等级限制
		if (mTechLvUpTab.BuildLv > mBuildLv) {
			// 科技升级需要建筑等级的提示
			string tmpStr = string.Format(
				GetStrDicContent(STRDIC_TYPE.TechLvUpNeedBuidlLvTip), 
				GetStrDicContent(STRDIC_TYPE.BuildTypeName2),
				mTechLv);
			SetLabelText(openConditionLabel, tmpStr, true);
			SetIsCanOp(false);
		} else {
			// When the building is high enough, the hint is cleared to empty white text; the item
			// check may still write a red shortage hint afterwards.
			SetLabelText(openConditionLabel, string.Empty, false);
		}
	}
	#endregion
	
	#region 解锁的显示
	/// <summary>
	/// Checks unlock requirements in a fixed order: research building level, an optional second
	/// building, then the two items. It stops at the first failure, so only one reason shows.
	/// Passing all of them writes the can-open text.
	/// </summary>
	private void ShowOpenBuildCondition() {
		string tmpStrTip = string.Empty;
		
		// 研究中心等级限制
		if (mTechOpenTab.BuildLv > mBuildLv) {
			tmpStrTip = string.Format(
				GetStrDicContent(STRDIC_TYPE.TechOpenNeedBuildLV), 
				GetStrDicContent(STRDIC_TYPE.BuildTypeName2),
				mTechOpenTab.BuildLv);
			SetIsCanOp(false);
			openConditionLabel.text = tmpStrTip;
			return;
		}
		
		// The second building applies only when BuildTypeEx is 0 or more and BuildLvEx is
		// positive. Its name is string-table entry 3 + BuildTypeEx (type 2 reads entry 5). It is
		// compared with HomeData's highest level for that type.
		if (mTechOpenTab.BuildTypeEx >= 0 && mTechOpenTab.BuildLvEx > 0) {
			int tmpLv = HomeData.GetBuildHighestLvByType(mTechOpenTab.BuildTypeEx);
			if (mTechOpenTab.BuildLvEx > tmpLv) {
				tmpStrTip = string.Format(
				GetStrDicContent(STRDIC_TYPE.TechOpenNeedBuildLV), 
				GetStrDicContent((STRDIC_TYPE)(3 + mTechOpenTab.BuildTypeEx)),
				mTechOpenTab.BuildLvEx);
				SetIsCanOp(false);
				openConditionLabel.text = tmpStrTip;
				return;
			}
		}
		
		// 第一个开启消耗的物品
		if (mTechOpenTab.ItemType1 > 0 && mTechOpenTab.ItemNum1 > 0) {
			int itemId = mTechOpenTab.ItemType1;
			int needCount = mTechOpenTab.ItemNum1;
			
			// A shortfall names the item and the full required amount, not the missing difference.
			int curCount = ItemOperate.GetItemNumByItemId((uint)itemId);
			if (needCount > curCount) {
				ItemField itemTab = Table<ItemField>.GetField(itemId);
				tmpStrTip = string.Format(GetStrDicContent (STRDIC_TYPE.NeedSth), 
					itemTab.mItemName, needCount);
				SetIsCanOp(false);
				openConditionLabel.text = tmpStrTip;
				return;
			}
		}
		
		// 第二个开启消耗的物品
		if (mTechOpenTab.ItemType2 > 0 && mTechOpenTab.ItemNum2 > 0) {
			int itemId = mTechOpenTab.ItemType2;
			int needCount = mTechOpenTab.ItemNum2;
			
			int curCount = ItemOperate.GetItemNumByItemId((uint)itemId);
			if (needCount > curCount) {
				ItemField itemTab = Table<ItemField>.GetField(itemId);

				tmpStrTip = string.Format(GetStrDicContent (STRDIC_TYPE.NeedSth), 
					itemTab.mItemName, needCount);
				SetIsCanOp(false);
				openConditionLabel.text = tmpStrTip;
				return;
			}
		}

		openConditionLabel.text = GetStrDicContent(STRDIC_TYPE.TechCanOpen);
	}
	#endregion
		
	#region 资源消耗的显示
	private void ShowLevelMoneyCondition() {
		// 显示钻石消耗
		bool lbRed = false;
		
		// Each cost turns red when it exceeds the player's balance. The label is filled first,
		// then blanked and its container hidden when the cost is zero, the entry is blocked or the
		// tech auto-levels. This has to run after ShowLevelBuildCondition, because it reads the
		// latch.
		lbRed = mTechLvUpTab.Money1 > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY);
		SetLabelText(moneyLabel1, string.Empty + mTechLvUpTab.Money1, lbRed);
		if (mTechLvUpTab.Money1 == 0 || !GetIsCanOp() || mTechLvUpTab.mbAutoLvUp) {
			SetLabelText(moneyLabel1, string.Empty, lbRed);
			objMoney1.SetActive(false);
		} else {
			objMoney1.SetActive(true);
		}
		
		// 显示资源消耗
		lbRed = mTechLvUpTab.Money2 > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.ORE);
		SetLabelText(moneyLabel2, string.Empty + mTechLvUpTab.Money2, lbRed);
		if (mTechLvUpTab.Money2 == 0 || !GetIsCanOp() || mTechLvUpTab.mbAutoLvUp) {
			SetLabelText(moneyLabel2, string.Empty, lbRed);
			objMoney2.SetActive(false);
		} else {
			objMoney2.SetActive(true);
		}
		
		// 显示水晶消耗
		lbRed = mTechLvUpTab.Money3 > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE);
		SetLabelText(moneyLabel3, string.Empty + mTechLvUpTab.Money3, lbRed);
		if (mTechLvUpTab.Money3 == 0 || !GetIsCanOp() || mTechLvUpTab.mbAutoLvUp) {
			SetLabelText(moneyLabel3, string.Empty, lbRed);
			objMoney3.SetActive(false);
		} else {
			objMoney3.SetActive(true);
		}
	}
	
	private void ShowOpenMoneyCondition() {
		// 显示钻石消耗
		bool lbRed = false;
		
		// Unlock costs are hidden only when zero; unlike the level-up version, they stay visible
		// when the entry is blocked.
		lbRed = mTechOpenTab.Money1 > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.MONEY);
		SetLabelText(moneyLabel1, string.Empty + mTechOpenTab.Money1, lbRed);
		if (mTechOpenTab.Money1 == 0) {
			SetLabelText(moneyLabel1, string.Empty, lbRed);
			objMoney1.SetActive(false);
		} else {
			objMoney1.SetActive(true);
		}
		
		// 显示资源消耗
		lbRed = mTechOpenTab.Money2 > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.ORE);
		SetLabelText(moneyLabel2, string.Empty + mTechOpenTab.Money2, lbRed);
		if (mTechOpenTab.Money2 == 0) {
			SetLabelText(moneyLabel2, string.Empty, lbRed);
			objMoney2.SetActive(false);
		} else {
			objMoney2.SetActive(true);
		}
		
		// 显示水晶消耗
		lbRed = mTechOpenTab.Money3 > (long)Player.PlayerBase.GetCurrencyCount(CurrencyType.SENIORORE);
		SetLabelText(moneyLabel3, string.Empty + mTechOpenTab.Money3, lbRed);
		if (mTechOpenTab.Money3 == 0) {
			SetLabelText(moneyLabel3, string.Empty, lbRed);
			objMoney3.SetActive(false);
		} else {
			objMoney3.SetActive(true);
		}
	}
	#endregion
		
	#region 时间
	// 显示升级的时间
	private void ShowLevelTimeInfo() {
		// At max level the time is blank and hidden; after that, auto-levelling techs are blanked
		// and hidden as well.
		string tmpStrTime = IsMaxLv() ? string.Empty : GetFormatTime(mTechLvUpTab.NeedTime);

		SetLabelText(timeLabel, tmpStrTime);
		
		timeobj.SetActive(!IsMaxLv());
		objBgLine.SetActive(!IsMaxLv());
		if (mTechLvUpTab.mbAutoLvUp) {
			SetLabelText(timeLabel, string.Empty);
			timeobj.SetActive(false);
			objBgLine.SetActive(false);
		}
	}

	// 显示开启的时间
	private void ShowOpenTimeInfo () {
		// NeedTime is in seconds and shown as hh:mm:ss.
		string tmpStrTime = GetFormatTime(mTechOpenTab.NeedTime);
		SetLabelText(timeLabel, tmpStrTime);
	}
	#endregion
		
	#region 物品/道具的显示
	private void ShowLevelItemCondition() {
		// 先将该位置设置为空
		SetItemInfo(1, 0, 0);
		SetItemInfo(2, 0, 0);
		
		// 达到最大等级时，或者自动升级的科技不显示物品信息
		if (IsMaxLv() || mTechLvUpTab.mbAutoLvUp) {
			return;
		}

		int itemId = mTechLvUpTab.miNeedItemID;
		if (itemId <= 0) {
			return;
		}
		
		// 需要的道具数量
		int needCount = mTechLvUpTab.miNeedItemCount; 
		
		// 当前拥有的道具数量
		int curCount = ItemOperate.GetItemNumByItemId((uint)itemId);

		if (needCount > curCount) {
			ItemField itemTab = Table<ItemField>.GetField(itemId);
			string tmpStr = string.Format (GetStrDicContent (STRDIC_TYPE.NeedSth), 
					itemTab.mItemName, needCount);
			// The red shortage hint is written only if no earlier check has blocked the entry, so
			// the first reason stays on screen.
			if (GetIsCanOp()) {
				SetLabelText(openConditionLabel, tmpStr, true);
			}
		}

		// Needing 5 with 3 owned passes false here and blocks the entry.
		SetIsCanOp(needCount <= curCount);
		
		SetItemInfo(1, itemId, mTechLvUpTab.miNeedItemCount);
	}
	
	private void ShowOpenItemCondition() {
		// 第一个道具
		SetItemInfo(1, mTechOpenTab.ItemType1, mTechOpenTab.ItemNum1);
		
		// 第二个道具
		SetItemInfo(2, mTechOpenTab.ItemType2, mTechOpenTab.ItemNum2);
	}
	
	// aiIdx 表示显示哪个位置
	private void SetItemInfo(int aiIdx, int aiItemId, int aiNum) {
		// aiIdx 1 selects the first slot's widgets; any other value selects the second slot's.
		UISprite itemSprite = null;
		UILabel itemLabel = null;
		GameObject itemObj = null;
		GameObject itemBgObj = null;
		
		if (aiIdx == 1) {
			itemSprite = item1ImgSprite;
			itemLabel = item1Label;
			itemObj = item1Obj;
			itemBgObj = objItem1Bg;
		} else {
			itemSprite = item2ImgSprite;
			itemLabel = item2Label;
			itemObj = item2Obj;
			itemBgObj = objItem2Bg;
		}
		
		// 当道具为0或者消耗的数量为0时，则不需要显示了
		if (aiItemId <= 0 || aiNum <= 0) {
			itemObj.SetActive(false);
			SetLabelText(itemLabel, string.Empty);
			itemBgObj.SetActive(false);
			return;
		} else {
			itemObj.SetActive(true);
			itemBgObj.SetActive(true);
		}
		
		ItemField itemTab = Table<ItemField>.GetField(aiItemId);;
		
		// Icons load on every refresh so they match the current item.
		SetImg(itemSprite, itemTab.mItemAltasName, itemTab.mImageName);
		
		// The icon's object must carry a ShowItemGetWayScript component, which receives the item
		// id and click handler.
		itemSprite.gameObject.GetComponent<ShowItemGetWayScript>().SetItemInfo(aiItemId, OnClkNeedItem);
		
		// 显示拥有的数量
		int curCount = ItemOperate.GetItemNumByItemId((uint)aiItemId);
		// A shortage uses the NGUI colour tag prefix. Owning 3 of 5 shows a red "3/5" and passes
		// false to SetIsCanOp.
		bool lbRed = aiNum > curCount;
		if (lbRed) {
			itemLabel.text = "[FF4C4C]" + curCount + "/" + aiNum;
		} else {
			itemLabel.text = string.Empty + curCount + "/" + aiNum;	
		}
		
		// 设置是否可以操作
		SetIsCanOp(!lbRed);
	}
	
	private void OnClkNeedItem(GameObject obj) {
	}
	#endregion
	
	/// <summary>
	/// Does nothing while the latch is false. Otherwise it first hands the building and tech to
	/// TechCenterDelegate.SetData. Unlocking also refuses while the building is busy at the current
	/// server time; upgrading opens the level-up confirm window directly.
	/// </summary>
	void OnClick() {
		if (GetIsCanOp()) {
			TechCenterDelegate.SetData(mBuildGuid, mBuildLv, mTechID);
			if (mTechLv == 0) {
				if (HomeData.IsBuildBusy(mBuildGuid, Player.GetCurServerTime())) {
					CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TechCenterIsBusy));
					return;
				} else {
					UIMgr.GetInstence ().ShowUI (PathConfig.TechOpenConfirmUI);
				}
			} else {
				// 进行升级
				UIMgr.GetInstence ().ShowUI (PathConfig.TechLvUpConfirmUI);
			}
		}
	}
}
