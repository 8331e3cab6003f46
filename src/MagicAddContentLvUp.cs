/*
 * Drives the spell-attachment level-up panel. It groups every tech in MagicAddOpenField by
 * equipment position, builds one icon group per position with one row per tech, and shows the
 * selected tech's attributes, stars, cost and upgrade button. Awake fills the grouping, and Start
 * builds the rows, sizes each group's collider and decides whether the scroll arrows are needed.
 * SetCurTechID runs after the build and on the OnMagicAddTechUp event that MagicAddLogic fires
 * after a level change. It redraws the detail side from the MagicAddField row for that tech at the
 * player's current level. The button passes the request to MagicAddLogic.MagicAddTechLvUp.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 法术附加等级提升界面.
/// </summary>
public class MagicAddContentLvUp: TechUIEventDispatch
{
	//克隆模板父物体
	public GameObject panelSubTemplate;
	public GameObject panelTemplate;
	public GameObject panelTemplateFather;
	public UISprite[] spriteClass;
	public UITable uitableFather;
	
	public GameObject[] objStar;
	public GameObject objLvUpDes;
	
	public GameObject[] objMoneyImg;
	public UILabel labelMoney;
	/// <summary>
	/// Awake replaces this start value with the label's own colour, and RefreshAttr restores that
	/// colour whenever the player can pay.
	/// </summary>
	private Color mClrMoney = GameTool.StringToColor("FF4C4C");
	
	public UIScrollBar scrollbar;
	public UILabel labelName;
	public UIImageButton imgBtnLvUp;
	
	public UILabel[] labelAttrName;
	public UILabel[] labelAttr;
	public UILabel labelEquipPos;
	public UILabel labelUpDifficulty;
	public UILabel labelGetWay;
	
	public GameObject scrollBtnUp;
	public GameObject scrollBtnDown;
	public GameObject lvMaxImg;
	
	private uint miCurTechID;
	/// <summary>
	/// Maps an equipment position to the tech IDs shown under it, in table order. Awake builds it
	/// once.
	/// </summary>
	private Dictionary<int,List<int>> mClassMap = new Dictionary<int, List<int>>();
	/// <summary>
	/// Maps a tech ID to its row script. CreateTemplate rebuilds it, and its keys decide which
	/// techs the event handler and selection react to.
	/// </summary>
	private Dictionary<int,MagicAddTemplateLvUp> mScriptMap = new Dictionary<int, MagicAddTemplateLvUp>();
	/// <summary>
	/// Group objects this panel created. ClearTemplate destroys them, and CalcScroll sums their
	/// collider heights.
	/// </summary>
	private List<GameObject> mDymList = new List<GameObject>();
	
	/// <summary>
	/// These two flags stage the table reposition over two LateUpdate calls. See Refix.
	/// </summary>
	private bool mbRefix = false;
	private bool mbRefixDelay = false;	
	private bool mbNeedScroll = true;
	/// <summary>
	/// Starts at -1 so that the first refresh always loads a money icon. After that the icon is
	/// reloaded only when the currency type changes.
	/// </summary>
	private int miCurMoneyType = -1;
	
	//-----------------------------------------
	protected override void RegisterUIEvent()
	{
		RegEvent("LvUp_OnClk",OnClkLvUp);
	}
	//-----------------------------------------
	void LateUpdate()
	{
		// Refix has to run every frame to advance its two-step reposition.
		Refix();
	}
	//-----------------------------------------
	void Awake()
	{
		// The map must exist before Start calls OnShow, which builds the rows from it.
		FillClassMap();
		RegisterUIEvent();
		
		// Captures the designer's label colour as the colour for an affordable cost.
		mClrMoney = labelMoney.color;
		scrollbar.onChange += RefreshScroolCallBack;
	}
	//-----------------------------------------
	void OnDestroy()
	{
		mClassMap.Clear();
	}
	//-----------------------------------------
	void OnEnable()
	{
		// 5. 初始化(事件监听)
		EventMgr.RegisterEvent(EventEnum.OnMagicAddTechUp, OnMagicAddTechUp);
	}	
	//-----------------------------------------
	void Start()
	{
		// OnShow builds the rows and then measures them, so CalcScroll sees the final collider
		// sizes.
		OnShow();
		UIResHelper.LoadSpriteRes(PathConfig.MagicUpUI);
	}
	//-----------------------------------------
	void OnDisable()
	{
		// 6. 销毁(我销毁,我收事件监听)
		EventMgr.UnRegisterEvent(EventEnum.OnMagicAddTechUp, OnMagicAddTechUp);
	}
	//-----------------------------------------
	private void OnMagicAddTechUp(EventArgEx arg)
	{
		int ai = (int)arg.Get<int>(0);
		// Level changes for techs that have no row on this panel are ignored.
		if (!mScriptMap.ContainsKey(ai))
			return;
		
		SetCurTechID((uint)ai);
	}
	//-----------------------------------------
	//回调函数开头加"OnClk"加操作功能name
	void OnClkLvUp(params object[] arg)
	{
		MagicAddField mf = Table<MagicAddField>.GetField((int)GetCurMagicAddID());
		// A zero first-tier rate marks the top level. In that case only the max-level tip appears
		// and no request is sent.
		bool bCanLvUp = (mf.miLvUp1Rate == 0);
		if (bCanLvUp)
		{
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MagicAddTechLvMax).mStrContent);
			return;
		}
		
		// 请求升级法术
		MagicAddLogic.MagicAddTechLvUp(GetCurMagicAddID());
	}
	//-----------------------------------------
	private void SetCurTechID(uint aiID)
	{
		// The old row is deselected only when the selection really changes. Reselecting the same
		// ID just refreshes it.
		if (miCurTechID != aiID && mScriptMap.ContainsKey((int)miCurTechID))
		{
			mScriptMap[(int)miCurTechID].SetSelect(false);
		}
		
		if (mScriptMap.ContainsKey((int)aiID))
		{
			mScriptMap[(int)aiID].SetSelect(true);
		}
		
		// The ID is stored even when no row exists for it. The detail side still redraws from the
		// table.
		miCurTechID  = aiID;
		RefreshAttr();
		UIResHelper.LoadSpriteRes(PathConfig.MagicUpUI);
	}
	//-----------------------------------------
	private uint GetCurTechID()
	{
		return miCurTechID;
	}
	//-----------------------------------------
	private uint GetCurMagicAddID()
	{
		// Table row ID is tech ID times 100 plus level. For example, tech 7 at level 3 gives row
		// 703, so levels must stay below 100.
		return GetMagicAddID(GetCurTechID(),GetCurTechLv());
	}
	//-----------------------------------------
	private uint GetCurTechLv()
	{
		return GetTechLv(GetCurTechID());
	}
	//-----------------------------------------
	private bool IsCurSelOpen()
	{
		return IsTechOpen(GetCurTechID());
	}
	//-----------------------------------------
	private uint GetMagicAddID(uint aiTechID,uint aiLv)
	{
		//法术配置表原来为com * 10 + lv,现在修改为com * 100 + lv
		return aiTechID * 100 + aiLv;
	}
	//-----------------------------------------
	private uint GetTechLv(uint aiTechID)
	{
		// A tech the player has not opened reads as level 0, so its level-0 row is shown.
		if (IsTechOpen(aiTechID))
			return Player.Technologys[(int)aiTechID].muTechnologyLevel;
		
		return 0;
	}
	//-----------------------------------------
	private bool IsTechOpen(uint aiTechID)
	{
		if (!Player.Technologys.ContainsKey((int)aiTechID))
			return false;
		
		return true;
	}
	//-----------------------------------------
	private bool IsCanLvUp()
	{
		// An upgrade needs three things: the tech is opened, it is below the top level, and the
		// player holds enough of the row's currency.
		if (!IsCurSelOpen())
			return false;
		MagicAddField mf = Table<MagicAddField>.GetField((int)GetCurMagicAddID());
		if (mf.miLvUp1Rate == 0)
		{
			return false;
		}
		if (Player.PlayerBase.GetCurrencyCount((CurrencyType)mf.miLvUpMoneyType) < mf.miLvUpMoney)
			return false;
		return true;
	}
	//-----------------------------------------
	private void OnShow()
	{
		CreateTemplate();
		CalcScroll();
		RefreshScrollBtn();
	}
	//-----------------------------------------
	private void FillClassMap()
	{
		mClassMap.Clear();
		foreach (MagicAddOpenField kValue in Table<MagicAddOpenField>.GetElemAt())
		{
			// The level-0 row (ID times 100) supplies the equipment position used for grouping.
			MagicAddField mf = Table<MagicAddField>.GetField(kValue.miID * 100);
			if (!mClassMap.ContainsKey(mf.miEquipPos))
			{
				mClassMap.Add(mf.miEquipPos, new List<int>());
			}
			mClassMap[mf.miEquipPos].Add(kValue.miID);
		}
	}
	//-----------------------------------------
	private void CreateTemplate()
	{
		//===========清空===============
		ClearTemplate();
		
		// Holds the first tech ID met while building, used as the default selection.
		uint uiFirstID = 0;
		
		foreach (KeyValuePair<int,List<int>> kv in mClassMap)
		{
			GameObject go = NGUITools.AddChild(panelTemplateFather,panelTemplate);
			go.SetActive(true);
			mDymList.Add(go);
			
			//----------
			UISprite sp = go.GetComponentInChildren<UISprite>();
			// spriteClass is indexed by equipment position, so it needs an entry for every
			// position in the table.
			sp.atlas        = spriteClass[kv.Key].atlas;
			sp.spriteName   = spriteClass[kv.Key].spriteName;
			
			//-------------
			UIGrid gridCopy   = go.GetComponentInChildren<UIGrid>();
			GameObject goParent = gridCopy.gameObject;
			
			//--------------------
			List<int>.Enumerator iter2 = kv.Value.GetEnumerator();
			while(iter2.MoveNext())
			{
				if (uiFirstID == 0)
					uiFirstID = (uint)iter2.Current;
				
				GameObject obj = NGUITools.AddChild(goParent,panelSubTemplate);
				obj.transform.localPosition = this.panelSubTemplate.transform.localPosition;
				MagicAddTemplateLvUp script = obj.GetComponent<MagicAddTemplateLvUp>();
				// Dictionary.Add throws if a tech ID appears twice, so each ID may sit under only
				// one position.
				mScriptMap.Add(iter2.Current,script);
				obj.SetActive(true);
			}//while
			
			gridCopy.repositionNow = true;
			gridCopy.Reposition();
			
			// Rounds up to whole grid lines. For example, 5 items with 4 per line give 2 lines,
			// and 8 items give 2.
			int line_cnt = (kv.Value.Count % gridCopy.maxPerLine) > 0 ?
							((kv.Value.Count / gridCopy.maxPerLine) + 1) : (kv.Value.Count / gridCopy.maxPerLine) ;
			
			BoxCollider bc = go.GetComponent < BoxCollider > ();
			
			// Each clone starts with the template's collider. With height 100, 2 lines and a
			// header sprite of 30, the height becomes 230. The centre moves to -(230-100)/2 = -65,
			// so the top edge stays in place.
			Vector3 v3 = bc.size;
			v3.y = line_cnt * bc.size.y + sp.relativeSize.y;
			bc.center = new Vector3(bc.center.x,-(v3.y - bc.size.y) / 2 ,bc.center.z);
			bc.size = new Vector3(v3.x,v3.y,v3.z);
			
		}//foreach
		
		// With nothing selected the first built tech is chosen. Otherwise the current ID is
		// reapplied so that the new row script shows as selected.
		if (GetCurTechID() == 0)
		{
			if (uiFirstID > 0)
				SetCurTechID(uiFirstID);
		}
		else
		{
			SetCurTechID(GetCurTechID());
		}
		
		// Scrolling restarts at the top, and the table reposition is deferred to Refix.
		scrollbar.scrollValue = 0.0f;
		mbRefixDelay = true;
	}
	//-----------------------------------------
	private void ClearTemplate()
	{
		// Old scripts must go before rows are rebuilt, or Add in CreateTemplate would meet
		// duplicate keys.
		mScriptMap.Clear();
		
		List<GameObject>.Enumerator iter = mDymList.GetEnumerator();
		while(iter.MoveNext())
		{
			GameObject kv = iter.Current;
			UnityEngine.Object.Destroy(kv);
		}//while
		
		mDymList.Clear();
	}
	//-----------------------------------------
	private void UpdateLv()
	{
		for(int i = 0; i < objStar.Length; ++i)
		{
			// Star i is lit while i is below the level. For example, level 3 with 5 stars lights
			// the first three, and levels past the star count light them all.
			if (i < GetCurTechLv())
			{
				objStar[i].SetActive(true);
			}
			else
			{
				objStar[i].SetActive(false);
			}
		}
	}
	//-----------------------------------------
	private void SetAttrInfo(int idx, int attrIdx, int nvalue)
	{
		string chars = string.Empty;
		
		// idx is the label slot and attrIdx the attribute kind, from 0 for hit up to 5 for speed.
		int displayValue = nvalue*1;
		
		// An attrIdx outside 0 to 5 keeps this label and an invalid property colour.
		STRDIC_TYPE attrStrDicType = STRDIC_TYPE.CommonLimitTime;
		switch(attrIdx)
		{
			case 0:
				// Hit and miss are shown in tenths rounded up. For example, 25 shows 3 and -25
				// shows -2.
				displayValue = Mathf.CeilToInt(displayValue / 10f);
				attrStrDicType = STRDIC_TYPE.Hit + attrIdx;
				break;
			
			case 1:
				displayValue = Mathf.CeilToInt(displayValue / 10f);
				attrStrDicType = STRDIC_TYPE.Hit + attrIdx;
				break;
				
			case 2:
			case 3:
			case 4:
				attrStrDicType = STRDIC_TYPE.Hit + attrIdx;
				break;
			
			case 5:
				attrStrDicType = STRDIC_TYPE.SailingSpeed;
				break;
				
			default:
				break;
		}//swtich
		
		chars = Table<StrDicField>.GetField((int)attrStrDicType).mStrContent;
		
		// Negative numbers already carry their minus sign, so only non-negative values get a plus.
		if (displayValue < 0)
			chars += " ";
		else if (displayValue >= 0)
			chars += " +";
		
		labelAttrName[idx].text = chars;
		labelAttr[idx].text = Convert.ToString(displayValue);
		
		BasePropertyType bType = BasePropertyType.ePROYERTY_INVALID;
		switch(attrIdx)
		{
			case 0: bType = BasePropertyType.ePROYERTY_HIT; break;
			case 1: bType = BasePropertyType.ePROYERTY_MISS; break;
			case 2: bType = BasePropertyType.ePROYERTY_ATTACK; break;
			case 3: bType = BasePropertyType.ePROYERTY_DEFENCE; break;
			case 4: bType = BasePropertyType.ePROYERTY_MAX_HP; break;
			case 5: bType = BasePropertyType.ePROYERTY_SPEED; break;
		}
		
		// Name and value share the colour configured for the property type.
		labelAttrName[idx].color = PlayerInterface.GetAttrColorByID(bType);
		labelAttr[idx].color = PlayerInterface.GetAttrColorByID(bType);
	}
	//-----------------------------------------
	private void ClearAttrInfo()
	{
		for(int i = 0; i < labelAttrName.Length; ++i)
		{
			labelAttrName[i].text = string.Empty;
			labelAttr[i].text = string.Empty;
		}
	}
	//-----------------------------------------
	private void RefreshAttr()
	{
		MagicAddField mf = Table<MagicAddField>.GetField((int)GetCurMagicAddID());
		labelName.text = mf.mstrName;
		
		ClearAttrInfo();
		
		// enumIdx advances for every attribute so each keeps its fixed kind. idx advances only for
		// non-zero ones, so the labels fill from the top with no gaps. The label arrays must hold
		// as many entries as there are non-zero attributes.
		int idx = 0;
		int enumIdx = 0;
		if (mf.miHit != 0)
		{
			SetAttrInfo(idx++,enumIdx,mf.miHit);
		}
		++enumIdx;
		if (mf.miMiss != 0)
		{
			SetAttrInfo(idx++,enumIdx,mf.miMiss);
		}
		++enumIdx;
		if (mf.miAttack != 0)
		{
			SetAttrInfo(idx++,enumIdx,mf.miAttack);
		}
		++enumIdx;
		if (mf.miDefence != 0)
		{
			SetAttrInfo(idx++,enumIdx,mf.miDefence);
		}
		++enumIdx;
		if (mf.miMaxHp != 0)
		{
			SetAttrInfo(idx++,enumIdx,mf.miMaxHp);
		}
		++enumIdx;
		if (mf.miSpeed != 0)
		{
			SetAttrInfo(idx++,enumIdx,mf.miSpeed);
		}
		++enumIdx;
		
		// The position name is the dictionary entry EquipPos1 offset by the row's equipment
		// position.
		string strPos = Table<StrDicField>.GetField((int)((int)STRDIC_TYPE.EquipPos1 + mf.miEquipPos)).mStrContent;
		labelEquipPos.text = strPos;
		
		labelUpDifficulty.text = mf.mstrLvupDes;
		
		// Read for every tech but used only for the acquisition text of unopened ones.
		MagicAddOpenField oof = Table<MagicAddOpenField>.GetField((int)GetCurTechID());
		
		//-------------------
		UpdateLv();
		
		uint uiCost = Player.PlayerBase.GetCurrencyCount((CurrencyType)mf.miLvUpMoneyType);
		
		bool bIsMoneyEnough = (uiCost >= mf.miLvUpMoney);
		// True here means the tech is at the top level, not that it can be upgraded.
		bool bCanLvUp = (mf.miLvUp1Rate == 0);
		
		lvMaxImg.SetActive(false);
		
		// There are three cases. Opened and below the top level shows the button and the cost.
		// Opened at the top level keeps the button but hides the cost. Unopened hides the button
		// and shows how to obtain the tech.
		if (IsCurSelOpen() && !bCanLvUp)
		{
			imgBtnLvUp.gameObject.SetActive(true);
			objLvUpDes.SetActive(true);
		 	labelGetWay.text = string.Empty;
			
			//刷新钱币图片
			if (miCurMoneyType != mf.miLvUpMoneyType)
			{
				// The icon sprite is reset only when the cost currency differs from the one shown
				// last.
				miCurMoneyType = mf.miLvUpMoneyType;
				objMoneyImg[0].SetActive(true);
				string assetPath = CurrencyField.GetMoneyIconAssetPath(true, miCurMoneyType);
				string imgName = CurrencyField.GetMoneyIconImgName(true, miCurMoneyType);
				UIResHelper.SetSpriteImg(objMoneyImg[0].GetComponent<UISprite>(),assetPath, imgName);
			}
			//--------------显示升级消耗钱币----------------
			labelMoney.text = Convert.ToString(mf.miLvUpMoney);
			
			// The cost turns to the warning colour when the player's balance is below it.
			if (bIsMoneyEnough == false)
			{
				labelMoney.color = GameTool.StringToColor("FF4C4C");
			}
			else
			{
				labelMoney.color = mClrMoney;
			}
		}
		else
		{
			objLvUpDes.SetActive(false);
			if (IsCurSelOpen())
			{
				labelGetWay.text = string.Empty;
				imgBtnLvUp.gameObject.SetActive(true);
			}
			else
			{
				imgBtnLvUp.gameObject.SetActive(false);
				labelGetWay.text = oof.strDes;
			}
		}
	}
	//-----------------------------------------
	private void RefreshScroolCallBack(UIScrollBar sb)
	{
		// Every scrollbar change re-evaluates which arrows to show.
		RefreshScrollBtn();
	}
	//-----------------------------------------
	private bool IsNeedScroll()
	{
		return mbNeedScroll;
	}
	//-----------------------------------------
	private void CalcScroll()
	{
		float panelH = 0.0f;
		float childH = 0.0f;
		
		UIPanel panel = panelTemplateFather.GetComponent<UIPanel>();
		// The panel's clip height is compared with the summed group heights. Scrolling is needed
		// only when the content is taller than the clip.
		childH = panel.clipRange.w;
		
		List<GameObject>.Enumerator iter = mDymList.GetEnumerator();
		while (iter.MoveNext())
		{
			GameObject kv = iter.Current;
			panelH += kv.GetComponent<BoxCollider>().size.y;
		}
		
		if (childH >= panelH)
		{
			mbNeedScroll = false;
		}
		else
		{
			mbNeedScroll = true;
		}
	}
	//-----------------------------------------
	private void RefreshScrollBtn()
	{
		if (!mbNeedScroll)
		{
			scrollBtnUp.SetActive(false);
			scrollBtnDown.SetActive(false);
		}
		else
		{
			scrollBtnUp.SetActive(true);
			scrollBtnDown.SetActive(true);
			
			// The small tolerances treat near-end float values as the end. The down arrow hides at
			// the bottom and the up arrow at the top.
			if (scrollbar.scrollValue >= 0.9999)
			{
				scrollBtnDown.SetActive(false);
			}
			
			if (scrollbar.scrollValue <= 0.0001)
			{
				scrollBtnUp.SetActive(false);
			}
		}
	}
	public void Refix()
	{
		// The first call after a rebuild only arms mbRefix. The next call sets repositionNow on
		// the table, so the reposition happens on the second LateUpdate.
		if (mbRefixDelay)
		{
			mbRefixDelay = false;
			mbRefix = true;
		}
		else if (mbRefix)
		{
			mbRefix = false;
			this.uitableFather.repositionNow = true;
		}
	}
}
