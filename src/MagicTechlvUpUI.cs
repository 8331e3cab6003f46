/*
 * A Unity panel for raising and lowering magic techs. Start groups the tech IDs from the open
 * table by equip position, and each tab click rebuilds a list of row templates for one position
 * and selects the first row. Selecting a row makes it current, and RefreshAttrUI fills the name,
 * attributes, stars, cost and button visibility from the table row whose ID is tech ID times 100
 * plus current level. The level buttons call MagicAddLogic, and the OnMagicAddTechUp event
 * refreshes the panel when the changed tech is the selected one. Each attribute refresh starts a
 * sprite load that clears mbLoadResOk until its callback, and tab, exit and level clicks are
 * ignored meanwhile.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicTechlvUpUI : MonoBehaviour
{
	public GameObject[] objTab;
	public GameObject objExit;

	public UILabel[]		labelMoney;
	public GameObject[] 	objMoneyImg;
 
	public GameObject objFather;
	public GameObject objTemplate;

	public UILabel labelTitle;
	public UILabel labelName;
	public UILabel[] labelAttrName;
	public UILabel[] labelAttr;
	public UILabel labelCostMoney;
	public UISprite imgCostMoney;
	public UILabel labelEquipPos;
	public UILabel labelUpDifficulty;
	public GameObject[] objStar;
	public GameObject objImgLvMax;

	public GameObject objLvUpBtn;
	public GameObject objLvDownBtn;
	public GameObject objLvUpDes;
	public UILabel labelGetWay;
    public GameObject objPackageBtn;

    //亲友岛上要隐藏的GO
    public GameObject[] objsHideInFriend;

	/// <summary>
	/// The selected row. Every GetCur* helper reads its tech ID, so none of them may run before
	/// RefreshDymUI has set it.
	/// </summary>
	private MagicAddTemplateLvUp mCurScript;

	/// <summary>
	/// Rows created for the current tab, destroyed on each tab switch.
	/// </summary>
	private List<GameObject> mListObjs = new List<GameObject >();
	/// <summary>
	/// Maps equip position to tech IDs. RefreshDymUI looks it up by tab index, so tab i lists the
	/// techs whose miEquipPos is i, and every tab index must exist as a key.
	/// </summary>
	private Dictionary<int, List<int> > mClassMap = new Dictionary<int, List<int> >();
	/// <summary>
	/// Starting colour of the cost label, restored whenever the player can afford the cost.
	/// </summary>
	private Color mClrCostMoney;
	/// <summary>
	/// Currency type whose icon is on imgCostMoney. The value -1 forces the first load, and after
	/// that the icon reloads only when the type changes.
	/// </summary>
	private int miCurMoneyType = -1;

    private bool	mbLoadResOk = true;

	void Start ()
	{
		// Read before any refresh can recolour the label.
		mClrCostMoney = labelCostMoney.color;

		for(int i=0; i<objTab.Length; ++i)
		{
			UIEventListener.Get(objTab[i]).onClick += OnClkTabBtn;
		}
		UIEventListener.Get (objExit).onClick += OnClkExitBtn;
		UIEventListener.Get (objLvUpBtn).onClick += OnClkLvUpBtn;
        UIEventListener.Get(objPackageBtn).onClick += OnClkPackage;
		UIEventListener.Get (objLvDownBtn).onClick += OnClkLvDownBtn;
		

		// Must run before the first tab click, because RefreshDymUI reads mClassMap.
		LoadMagicTechInfo ();
		// Opens tab 0, which builds its rows and selects the first one.
		OnClkTabBtn (objTab[0]);

		// RefreshMoney ignores its argument, so null is acceptable here.
		RefreshMoney (null);

		//亲友岛上要隐藏一些UI
		bool inFriendHome = HomeDataSource.IsInFriendHome ();

		// Shown only outside a friend's home.
		foreach (GameObject go in objsHideInFriend) {
			go.SetActive (!inFriendHome);
		}
	}

	void OnEnable()
	{
		EventMgr.RegisterEvent (EventEnum.OnMoneyChange, RefreshMoney);
		EventMgr.RegisterEvent (EventEnum.OnCurrencyChange, RefreshMoney);
		// Paired with RecoverListener in OnDisable.
		GameInputEx.HoldListener ();
		EventMgr.RegisterEvent (EventEnum.OnMagicAddTechUp, OnMagicAddTechUp);
	}

	void OnDisable()
	{
		EventMgr.UnRegisterEvent (EventEnum.OnMoneyChange, RefreshMoney);		
		EventMgr.UnRegisterEvent (EventEnum.OnCurrencyChange, RefreshMoney);
		GameInputEx.RecoverListener ();		
		EventMgr.UnRegisterEvent (EventEnum.OnMagicAddTechUp, OnMagicAddTechUp);
	}


	void OnClkExitBtn(GameObject obj)
	{
        if (!mbLoadResOk)
        {
            return;
        }
		UIMgr.GetInstence ().HideUI (PathConfig.MagicUppUI);
	}

	void OnClkLvUpBtn(GameObject obj)
	{
        if (!mbLoadResOk)
        {
            return;
        }

		MagicAddField magicAddField = Table<MagicAddField>.GetField(GetCurMagicAddID ());

		// A zero miLvUp1Rate is treated as the maximum level: the tip is shown and no request is
		// sent.
		bool isHaveMaterial = magicAddField.miLvUp1Rate == 0;
		
		if(isHaveMaterial)
		{
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.MagicAddTechLvMax).mStrContent);
			return;
		}


		MagicAddLogic.MagicAddTechLvUp ((uint)GetCurMagicAddID());
	}

	void OnClkLvDownBtn(GameObject obj)
	{
        if (!mbLoadResOk)
        {
            return;
        }
		int curLv = GetCurMagicTechLv ();
		// Level 0 cannot be lowered.
		if(curLv <= 0)
		{
			CommonTip.PushMsg(STRDIC_TYPE.MagicTechCanntLvDown);
			return;
		}

		int nMtType = -1;
		int nNeedMt = 0;
		// Gets the currency type and amount the downgrade costs. A negative value for either ends
		// the click silently.
		MagicAddLogic.MagicAddTechLvDownInfo ((uint)GetCurMagicAddID(), out nMtType, out nNeedMt);
		if(nMtType < 0 || nNeedMt < 0)
		{
			return;
		}

		string sTip = string.Format(StrDicField.GetStr(STRDIC_TYPE.MagicTechLvDownTip), 
		                            CurrencyField.GetMoneyNameByMoneyType(nMtType),nNeedMt);
		// On confirmation, CallbackMagicAddLvDown closes the dialog and sends the request for
		// whichever row is selected at that moment.
		AgainToVerify.ShowVerifyInfo (sTip, CallbackMagicAddLvDown, SettingMgr.PlayFlag.Play_MagicAdd);
	}

	void CallbackMagicAddLvDown(GameObject obj)
	{
		AgainToVerify.CloseVerifyUI();
		MagicAddLogic.MagicAddTechLvDown ((uint)GetCurMagicAddID());
	}

	void LoadMagicTechInfo()
	{
		mClassMap.Clear ();
		foreach (var v in Table<MagicAddOpenField>.GetElemAt()) {
			// The level-0 row supplies the equip position. For example, tech 7 reads row 700.
			MagicAddField mf = Table<MagicAddField>.GetField (v.miID * 100);
			if(!mClassMap.ContainsKey(mf.miEquipPos))
			{
				mClassMap.Add(mf.miEquipPos, new List<int>());
			}
			mClassMap [mf.miEquipPos].Add (v.miID);
		}
	}
	
	void RefreshMoney(EventArgEx arg)
	{		
		//在赶海中，不显示货币
		bool inHome = HomeDataSource.IsInSelfHome ();
				
		// labelMoney and objMoneyImg are parallel arrays. The texts below write slots 0 to 3, so
		// labelMoney needs at least four entries.
		for (int i = 0; i < labelMoney.Length; i++) {
			labelMoney [i].gameObject.SetActive(inHome);
			objMoneyImg[i].SetActive(inHome);
		}
		
		if (!inHome) {
			return;
		}	
		
		labelMoney [0].text = "" + PlayerBaseInfoInterface.GetCurrency (CurrencyType.MONEY);	
		labelMoney [1].text = "" + PlayerBaseInfoInterface.GetCurrency (CurrencyType.ORE);	
		labelMoney [2].text = "" + PlayerBaseInfoInterface.GetCurrency (CurrencyType.SENIORORE);
		labelMoney [3].text = "" + PlayerBaseInfoInterface.GetCurrency (CurrencyType.TOKEN);
	}

	void OnClkTabBtn(GameObject obj)
	{
        if (!mbLoadResOk)
        {
            return;
        }
        int idx = 0;
		for(int i=0; i<objTab.Length; ++i)
		{
			// The clicked tab is disabled and the others are enabled. If obj is not a tab, idx
			// stays 0 and every tab stays enabled.
			objTab[i].GetComponent<UIImageButton>().Enable(objTab[i] != obj);
			if(objTab[i] == obj)
			{
				idx = i;
			}
		}

		RefreshDymUI (idx);
	}

	void RefreshDymUI(int aiTabIdx)
	{
		// Cleared so that the first row created becomes current.
		mCurScript = null;
		foreach(GameObject go in mListObjs)
		{
			Destroy(go);
		}

		mListObjs.Clear ();
		List<int> data = mClassMap [aiTabIdx];
		foreach (var v in data) {
			GameObject obj = NGUITools.AddChild(objFather, objTemplate);
			// Copies the template's scale onto the clone.
			obj.transform.localScale = objTemplate.transform.localScale;
			mListObjs.Add(obj);
			MagicAddTemplateLvUp script = obj.GetComponent<MagicAddTemplateLvUp>();
			obj.SetActive(true);						
			script.SetInfo(v, OnSelObj);
			
			if (mCurScript == null)
			{
				mCurScript = script;
			}
		}
		
		objFather.GetComponent<UITable>().repositionNow = true;

		objFather.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0.0f;
		
		// Needs at least one tech in this tab, since mCurScript is the first row created.
		mCurScript.OnClick();
	}

	void ClearAttrInfo()
	{
		for (int i = 0; i < labelAttrName.Length; ++i) {
			labelAttrName[i].text = string.Empty;
			labelAttr[i].text = string.Empty;
		}
	}
	
	/// <summary>
	/// idx is the label slot and attrIdx selects the attribute, following the order used in
	/// RefreshAttrUI. Hit and miss are divided by 10 and rounded up, so 25 becomes 3 and shows as
	/// "+3%". Cases 0 to 4 take their string ID as 28 plus attrIdx. An unmatched attrIdx keeps
	/// CommonLimitTime and the invalid property type.
	/// </summary>
	void SetAttrInfo(int idx, int attrIdx, int nvalue, int nmax)
	{
		string sFinal = string.Empty;
		string sSpecial = string.Empty;
		float TrueAttr = nvalue * 1.0f;
		STRDIC_TYPE sAttrDesType = STRDIC_TYPE.CommonLimitTime;
		BasePropertyType eAttrType = BasePropertyType.ePROYERTY_INVALID;
		switch (attrIdx) {
		case 0:
				//EA_HIT = 2,		//命中
			TrueAttr = Mathf.CeilToInt(TrueAttr / 10.0f);
			sAttrDesType = (STRDIC_TYPE)(28 + attrIdx);
			eAttrType = BasePropertyType.ePROYERTY_HIT;
			sSpecial = "%";
			break;
		case 1:
				//EA_MISS = 3,	//闪避
			TrueAttr = Mathf.CeilToInt(TrueAttr / 10.0f);
			sAttrDesType = (STRDIC_TYPE)(28 + attrIdx);
			eAttrType = BasePropertyType.ePROYERTY_MISS;
			sSpecial = "%";
			break;
		case 2:
				//EA_ATTACK = 4,
			sAttrDesType = (STRDIC_TYPE)(28 + attrIdx);
			eAttrType = BasePropertyType.ePROYERTY_ATTACK;
			break;
		case 3:
				//EA_DEFENCE = 5,
			sAttrDesType = (STRDIC_TYPE)(28 + attrIdx);
			eAttrType = BasePropertyType.ePROYERTY_DEFENCE;
			break;
		case 4:
				//EA_MAX_HP = 6,	//如果是装备，则开始标绿
			sAttrDesType = (STRDIC_TYPE)(28 + attrIdx);
			eAttrType = BasePropertyType.ePROYERTY_MAX_HP;
			break;
		case 5:
				//EA_SPEED = 7,	//航速 
			sAttrDesType = STRDIC_TYPE.SailingSpeed;
			eAttrType = BasePropertyType.ePROYERTY_SPEED;			
			break;
		case 6:
				//EA_CRIT,		//暴击
			sAttrDesType = STRDIC_TYPE.Critical;
			eAttrType = BasePropertyType.ePROYERTY_CRITICAL;
			sSpecial = "%";
			break;
		case 7:
				//EA_CRIT_DAMAGE,	//暴击加成(2015.10.2)	
			sAttrDesType = STRDIC_TYPE.CritDamage;
			eAttrType = BasePropertyType.ePROYERTY_CRITDAMAGE;
			sSpecial = "%";
			break;
		case 8:
				//EA_VAMPIRE,						//吸血(千分比）
			sAttrDesType = STRDIC_TYPE.Vampire;
			eAttrType = BasePropertyType.ePROYERTY_VAMPIRE;
			sSpecial = "%";
			break;			
		default:
			break;
		}

		sFinal = StrDicField.GetStr (STRDIC_TYPE.AllMember) + StrDicField.GetStr (sAttrDesType);
		// A positive value gets " +", and a negative value gets only a space because the number
		// carries its own minus sign. Zero gets neither.
		if (TrueAttr < 0.0f) {
			sFinal += " ";
		} else if(TrueAttr > 0.0f){
			sFinal += " +";
		}
		
		labelAttrName[idx].text = sFinal + TrueAttr + sSpecial;
		// Shows the full-star value in parentheses.
		labelAttr[idx].text = "(" + Table<StrDicField>.GetField((int)STRDIC_TYPE.FullStar).mStrContent + string.Empty + nmax + ")";
		labelAttrName [idx].color = PlayerInterface.GetAttrColorByID (eAttrType);
		labelAttr [idx].color = PlayerInterface.GetAttrColorByID (eAttrType);
	}

	void RefreshAttrUI(int aiTechID)
	{
		MagicAddField mField = Table<MagicAddField>.GetField (GetCurMagicAddID ());
		// Row 10 of the tech is taken as the maximum, for example 710 for tech 7. Hit and miss
		// maxima are divided by 10 here with integer division, while the current values are
		// rounded up inside SetAttrInfo.
		MagicAddField mMaxField = Table<MagicAddField>.GetField (GetCurMagicTechID () * 100 + 10);
		labelName.text = mField.mstrName;

		ClearAttrInfo ();
		int idx = 0;
		int iIdx = 0;
		// idx packs non-zero attributes into consecutive label slots, while iIdx advances for
		// every attribute so it always matches SetAttrInfo's case. For example, if only attack and
		// max HP are non-zero, slots 0 and 1 get cases 2 and 4.
		if(mField.miHit != 0) { SetAttrInfo(idx++, iIdx, mField.miHit, mMaxField.miHit / 10); }		iIdx++;
		if(mField.miMiss != 0) { SetAttrInfo(idx++, iIdx, mField.miMiss,mMaxField.miMiss / 10); }	iIdx++;
		if(mField.miAttack != 0) { SetAttrInfo(idx++, iIdx, mField.miAttack,mMaxField.miAttack); }	iIdx++;
		if(mField.miDefence != 0) { SetAttrInfo(idx++, iIdx, mField.miDefence,mMaxField.miDefence); }iIdx++;
		if(mField.miMaxHp != 0) { SetAttrInfo(idx++, iIdx, mField.miMaxHp,mMaxField.miMaxHp); }		iIdx++;
		if(mField.miSpeed != 0) { SetAttrInfo(idx++, iIdx, mField.miSpeed,mMaxField.miSpeed); }		iIdx++;
		if(mField.miCrit != 0) { SetAttrInfo(idx++, iIdx, mField.miCrit,mMaxField.miCrit); }		iIdx++;
		if(mField.miCritDamage != 0) { SetAttrInfo(idx++, iIdx, mField.miCritDamage,mMaxField.miCritDamage); }	iIdx++;
		if(mField.miVampire != 0) { SetAttrInfo(idx++, iIdx, mField.miVampire,mMaxField.miVampire); }		iIdx++;

		// The equip position's string ID is 91 plus the position.
		string sEquipPos = Table<StrDicField>.GetField (91 + mField.miEquipPos).mStrContent;
		labelEquipPos.text = sEquipPos;
		labelUpDifficulty.text = mField.mstrLvupDes;
		
		MagicAddOpenField mOpenField = Table<MagicAddOpenField> .GetField (GetCurMagicTechID ());
		int nLv = GetCurMagicTechLv ();

		// One star per level, so level 3 lights the first three.
		for (int i = 0; i < objStar.Length; i++) {
			objStar[i].SetActive( i < nLv);
		}

		//根据是否在赶海中，判断显示
		bool inHome = HomeDataSource.IsInSelfHome ();
		//不在自己的海域中
		if (!inHome) {
			// Away from the player's own home, only the package button is offered.
			objLvUpDes.SetActive(false);
			objPackageBtn.SetActive(true);
			objLvDownBtn.SetActive(false);
			objLvUpBtn.SetActive(false);
			labelGetWay.text = string.Empty;		
		} else{
			objPackageBtn.SetActive(false);
			uint curCount = Player.PlayerBase.GetCurrencyCount ((CurrencyType)mField.miLvUpMoneyType);
			bool noEnough = ((int)curCount < (int)mField.miLvUpMoney);


			bool isHaveMaterial = mField.miLvUp1Rate == 0;
		
			objImgLvMax.SetActive(false);
			//d) 如果需求项未解锁	本金提升			需求货币在按钮右下角	隐藏药材
			if(IsCurMagicOpen() && (!isHaveMaterial))
			{
				// The tech is open and below the maximum, so both buttons, the description and the
				// cost are shown.
				objLvUpBtn.SetActive(true);
				objLvDownBtn.SetActive(true);
				objLvUpDes.SetActive(true);
				labelGetWay.text = string.Empty;		
				
				// The icon sprite is reset only when the currency type differs from the cached
				// one.
				if(miCurMoneyType != mField.miLvUpMoneyType)
				{
					miCurMoneyType = mField.miLvUpMoneyType;
					imgCostMoney.gameObject.SetActive(true);
					string sPath = CurrencyField.GetMoneyIconAssetPath(true, miCurMoneyType);
					string sName = CurrencyField.GetMoneyIconImgName(true, miCurMoneyType);
					UIResHelper.SetSpriteImg(imgCostMoney, sPath, sName);			
				}				
				labelCostMoney.text = string.Empty + mField.miLvUpMoney;
				// Turns red when the player holds less than the cost.
				labelCostMoney.color = (noEnough) ? GameTool.StringToColor("FF4C4C"): mClrCostMoney;
			}else
			{
				// This branch covers the maximum level and unopened techs. At the maximum level
				// both buttons stay visible and OnClkLvUpBtn shows the tip instead. An unopened
				// tech hides both buttons and shows its unlock description.
				objLvUpDes.SetActive(false);
				if(IsCurMagicOpen())
				{
					labelGetWay.text = string.Empty;	
					objLvUpBtn.SetActive(true);
					objLvDownBtn.SetActive(true);
				}else{
					objLvUpBtn.SetActive(false);
					objLvDownBtn.SetActive(false);
					labelGetWay.text = mOpenField.strDes;
				}
			}			
		}
		// Blocks the gated clicks until OnLoadResOk runs.
		LoadRes();
	}
    void LoadRes()
    {
        mbLoadResOk = false;
        UIResHelper.LoadSpriteRes(PathConfig.MagicUppUI, OnLoadResOk);
    }

    void OnLoadResOk()
    {
        mbLoadResOk = true;
    }

	void OnSelObj(MagicAddTemplateLvUp aScript)
	{
		if (mCurScript != null) {
			// Deselects the previous row before marking the new one.
			mCurScript.SetSelect(false);
		}
		
		mCurScript = aScript;
		mCurScript.SetSelect(true);
		
		RefreshAttrUI (mCurScript.GetTechID ());
	}
	
	void OnMagicAddTechUp(EventArgEx arg)
	{
		int techID = arg.Get<int> (0);
		// Argument 0 carries the changed tech ID. Events for other techs are ignored.
		if (mCurScript.GetTechID () == techID) {
			RefreshAttrUI (techID);
		}
	}

	int GetCurMagicAddID()
	{
		// Table row ID for the current level. For example, tech 7 at level 3 gives 703.
		return GetCurMagicTechID () * 100 + GetCurMagicTechLv ();
	}

	int GetCurMagicTechID()
	{
		return mCurScript.GetTechID ();
	}

	int GetCurMagicTechLv()
	{
		int techID = GetCurMagicTechID ();
		// A tech missing from HomeDataSource.Technologys counts as level 0, and IsCurMagicOpen
		// reports it as not open.
		if (HomeDataSource.Technologys.ContainsKey (techID)) {
			return (int)HomeDataSource.Technologys [techID].muTechnologyLevel;
		}
		return 0;
	}

	bool IsCurMagicOpen()
	{
		int techID = GetCurMagicTechID ();
		if (HomeDataSource.Technologys.ContainsKey (techID)) {
			return true;
		}
		return false;
	}

    //购买装备
    void OnClkPackage(GameObject obj)
    {
        // Swaps this panel for the equipment grade UI. Unlike the other buttons, it is not gated
        // by mbLoadResOk.
        UIMgr.GetInstence().HideUI(PathConfig.MagicUppUI);
        UIMgr.GetInstence().ShowUI(PathConfig.EquipGradeUI, -1);
    }

}
