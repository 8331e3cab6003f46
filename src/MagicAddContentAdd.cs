/*
 * Runs a panel for applying a tech to a piece of equipment. A popup picks a slot index, the left
 * list shows the player's techs for that slot, and the right list shows the owned equipment of
 * that type; both lists are built by cloning template rows. Clicking a row calls SetSelTech or
 * SetSelEquip, which fill the upper tech panel, the lower equipment panel and, once both are
 * chosen, the cost row. Tech ids pack a type and a level as type * 100 + level. The apply button
 * sends the selection to MagicAddLogic, and the OnMagicAdd and OnMagicAddTechUp events refresh or
 * patch the panel afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicAddContentAdd : TechUIEventDispatch
{
    /// <summary>
    /// Rows a list can show before RefreshScrollInfo turns on dragging and the up and down arrows;
    /// right list uses its own limit below.
    /// </summary>
    public int maxLeftShowRow = 5;
    public int maxRightShowRow = 5;

    public GameObject panelLeftFather;
    public GameObject panelLeftTemplate;
    public GameObject objLeftBtnUp;
    public GameObject objLeftBtnDown;
    public UIPopupList poplistLeft;
    public UIScrollBar scrollLeft;
    public UITable tableLeft;

    public GameObject panelRightFather;
    public GameObject panelRightTemplate;
    public GameObject objRightBtnUp;
    public GameObject objRightBtnDown;
    public UIPopupList poplistRight;
    public UIScrollBar scrollRight;
    public UITable tableRight;

    public GameObject panelUp;
    public GameObject objNoUpImg;
    public GameObject[] objUpStarArray;
    public UISprite imgUpTech;
    public UILabel labelUpTechName;
    public UILabel[] labelUpTechAttrName;
    public UILabel[] labelUpTechAttrValue;

    public GameObject panelDown;
    
    public GameObject panelNoDownImg;
    public UISprite imgDownEquipIcon;
    public UILabel labelDownEquipName;
    public UILabel labelDownEquipPosName;
    public UILabel labelDownEquipLv;
    public UILabel[] labelDownEquipAttrName;
    public UILabel[] labelDownEquipAttrValue;
    public UILabel[] labelDownTechAttrName;
    public UILabel[] labelDownTechAttrValue;
    public GameObject panelDownSkill;
    public GameObject panelDownAddBtn;
    public UILabel labelDownSkillName;
    public UILabel labelDownSkillCD;
    public UILabel labelDownSkillDes;

    public GameObject[] objDownMoneyIconArray;
    public UILabel labelDownCostMoneyValue;

    /// <summary>
    /// Live row objects cloned from the templates; ClearDymObjList destroys and empties them before
    /// each rebuild.
    /// </summary>
    List<GameObject> mListLeftObj = new List<GameObject>();
    List<GameObject> mListRightObj = new List<GameObject>();

    /// <summary>
    /// Index of the selected popup item, used directly as the key into both mMapTech and mMapEquip,
    /// so slot positions and equipment types share one numbering.
    /// </summary>
    int miCurEquipPos = 0;
    /// <summary>
    /// Slot position to current tech ids; each id is type * 100 + level, so 302 is type 3 at level
    /// 2.
    /// </summary>
    Dictionary<int, List<int/*科技id*/>> mMapTech = new Dictionary<int, List<int>>();
    /// <summary>
    /// Keyed by tech type (id / 100), not by row index, so OnMagicAddTechUp can find the row script
    /// of an upgraded tech.
    /// </summary>
    Dictionary<int/*index*/, MagicAddTAddTech> mMapTechScript = new Dictionary<int, MagicAddTAddTech>();

    Dictionary<int/*装备类型*/, List<long/*装备guid*/>> mMapEquip = new Dictionary<int, List<long>>();

    /// <summary>
    /// -1 at start and 0 after a popup change both mean nothing is selected, since every check
    /// tests for a value above zero.
    /// </summary>
    int miCurSelTechId = -1;
    long miCurSelEquipGuid = -1;

    /// <summary>
    /// Last currency type whose icon was loaded; -1 forces the first RefreshCostInfo to load the
    /// icon.
    /// </summary>
    int miCurMoneyType = -1;

	/// <summary>
	/// Cleared on the first OnEnable; until then OnMagicAddTechUp ignores upgrade events.
	/// </summary>
	bool lbFristShow = true;
    Color mMoneyColor;

    protected override void RegisterUIEvent()
    {
        RegEvent("Add_OnClk", OnClkAddTab);
    }

    void Awake()
    {
        Init();
    }

    private void OnEnable()
    {
		if (lbFristShow) {
			lbFristShow = false;
		}
    }
    void OnDestroy()
    {
        // Unregisters the same two handlers Init registers, so the global event manager keeps no
        // callbacks into a destroyed panel.
        EventMgr.UnRegisterEvent(EventEnum.OnMagicAdd, OnAddOk);
        EventMgr.UnRegisterEvent(EventEnum.OnMagicAddTechUp, OnMagicAddTechUp);
    }

    void Init()
    {        
        scrollLeft.onChange += OnLeftScrollBarChange;
        scrollRight.onChange += OnRightScrollBarChange;
        poplistLeft.onSelectionChange += OnLeftPopListChange;
        poplistRight.onSelectionChange += OnRightPopListChange;

        EventMgr.RegisterEvent(EventEnum.OnMagicAdd, OnAddOk);
        EventMgr.RegisterEvent(EventEnum.OnMagicAddTechUp, OnMagicAddTechUp);

        // Captured before any refresh can turn the label red, so RefreshCostInfo can restore the
        // normal color when the player can pay.
        mMoneyColor = labelDownCostMoneyValue.color;

        // Lists are built only here in this class; afterwards only OnMagicAddTechUp patches
        // mMapTech in place.
        FillData();
        RegisterUIEvent();
    }

    void OnMagicAddTechUp(EventArgEx arg)
    {
        int itemType = arg.Get<int>(0);

        // Rebuilds the id from the technology's current level, e.g. type 7 at level 3 gives 703.
        int nextTechId = (int)(itemType * 100 + HomeDataSource.Technologys[itemType].muTechnologyLevel);

        if (lbFristShow)
            return;

        // Replaces the first id of this type in any slot list with the new id, which moves it to
        // the end of that list.
        foreach (var kv in mMapTech) {
            bool lbFind = false;
            foreach (var techId in kv.Value) {
                if (techId / 100 == itemType) {
                    kv.Value.Remove(techId);
                    kv.Value.Add(nextTechId);
                    lbFind = true;
                    // The list has just been changed inside its own foreach, so breaking here
                    // keeps the enumerator from advancing over a modified collection.
                    break;
                }
            }

            if (lbFind)
                break;
        }

        // If the upgraded tech is the selected one, the selection moves to the new id so the upper
        // panel shows the new level.
        if (miCurSelTechId / 100 == itemType) {
            SetSelTech(nextTechId);
        }

        // Updates the existing row in place instead of rebuilding the left list.
        if (mMapTechScript.ContainsKey(itemType)) {
            mMapTechScript[itemType].SetInfo(nextTechId, SetSelTech);
        }

        UIResHelper.LoadSpriteRes(PathConfig.MagicUpUI);
    }

    void FillData()
    {
        FillEquipData();
        FillTechData();

        UIResHelper.LoadSpriteRes(PathConfig.MagicUpUI);
    }

    void FillEquipData()
    {
        mMapEquip.Clear();

        // Ship equipment is added first and bag equipment second, which sets the order of rows in
        // the right list.
        foreach (EquipArchive ea in Player.ShipEquips) {
            EquipField ef = Table<EquipField>.GetField(ea.mEquipTabID);
            if (!mMapEquip.ContainsKey(ef.mEquipType)) {
                mMapEquip.Add(ef.mEquipType, new List<long>());
            }
            mMapEquip[ef.mEquipType].Add(ea.mEquipGUID.Value);
        }

        foreach(EquipArchive ea in Player.Equips.Values)
        {
            EquipField ef = Table<EquipField>.GetField(ea.mEquipTabID);
            if (!mMapEquip.ContainsKey(ef.mEquipType)) {
                mMapEquip.Add(ef.mEquipType, new List<long>());
            }
            mMapEquip[ef.mEquipType].Add(ea.mEquipGUID.Value);
        }
    }

    void FillTechData()
    {
        mMapTech.Clear();

        int lv = 0;
        int techId = 0;

        // Each open-table row names a tech type; types the player has no technology entry for are
        // skipped.
        foreach (MagicAddOpenField moa in Table<MagicAddOpenField>.GetElemAt())
        {
            lv = moa.miID;
            if (!HomeDataSource.Technologys.ContainsKey(lv))
                continue;

            techId = (int)(lv * 100 + HomeDataSource.Technologys[lv].muTechnologyLevel);

            // The tech table row for the current level decides which slot position the tech
            // belongs to.
            MagicAddField maf = Table<MagicAddField>.GetField(techId);
            if (!mMapTech.ContainsKey(maf.miEquipPos))
            {
                mMapTech.Add(maf.miEquipPos, new List<int>());
            }
            
            mMapTech[maf.miEquipPos].Add(techId);
        }
    }
    
    void OnLeftPopListChange(string item)
    {
        OnPopListChange(poplistLeft, item);
        CreateLeftDymObj();

        // Passing 0 clears the tech selection, hiding the upper panel, because the old tech may
        // not belong to the new slot.
        SetSelTech(0);              
    }
    
    void OnRightPopListChange(string item)
    {
        OnPopListChange(poplistRight, item);
        CreateRightDymObj();

        // Clears the equipment selection for the same reason, hiding the lower panel.
        SetSelEquip(0);

        UIResHelper.LoadSpriteRes(PathConfig.MagicUpUI);
    }
    
    void OnLeftScrollBarChange(UIScrollBar sb)
    {
        RefreshScrollInfo(sb, tableLeft, mListLeftObj, objLeftBtnUp, objLeftBtnDown, maxLeftShowRow, panelLeftFather);
    }

    void OnRightScrollBarChange(UIScrollBar sb)
    {
        RefreshScrollInfo(sb, tableRight, mListRightObj, objRightBtnUp, objRightBtnDown, maxRightShowRow, panelRightFather);
    }

    void OnPopListChange(UIPopupList aUI, string item)
    {
        // If the item text is not found, miCurEquipPos keeps its old value.
        for (int left = 0; left < aUI.items.Count; ++left)
        {
            if (aUI.items[left] == item)
            {
                miCurEquipPos = left;
                break;
            }
        }

        // Both popups are set to the same index so the two lists always show the same slot.
        poplistLeft.selection = poplistLeft.items[miCurEquipPos];
        poplistRight.selection = poplistRight.items[miCurEquipPos];
    }
    
    void RefreshScrollInfo(UIScrollBar sb, UITable aTable, List<GameObject> aObjList, GameObject aObjUp, GameObject aObjDown, int aiMaxRow, GameObject objFather)
    {
        int rowCount = GetContentRow(aTable, aObjList);
        // Content that fits needs no scrolling, so both arrows are hidden and dragging is turned
        // off.
        if (rowCount <= aiMaxRow)
        {
            aObjUp.SetActive(false);
            aObjDown.SetActive(false);
            objFather.GetComponent<UIDraggablePanel>().enabled = false;
            return;
        }

        objFather.GetComponent<UIDraggablePanel>().enabled = true;
        
        aObjUp.SetActive(true);
        aObjDown.SetActive(true);
        
        // Thresholds instead of exact 1 and 0 allow for float rounding: the down arrow hides at
        // the bottom, the up arrow at the top.
        if (sb.scrollValue >= 0.9999)
        {
            aObjDown.SetActive(false);
        }

        if (sb.scrollValue <= 0.0001)
        {
            aObjUp.SetActive(false);
        }
    }

    /// <summary>
    /// Ceiling division of row objects by table columns, e.g. 7 objects in 3 columns gives 2
    /// remainder 1, so 3 rows; columns must be above zero or the division throws.
    /// </summary>
    int GetContentRow(UITable aTable, List<GameObject> aObjList)
    {
        int objCount = aObjList.Count;
        int column = aTable.columns;
        int rowCount = objCount / column;
        if (objCount % column > 0)
            ++rowCount;
        return rowCount;
    }

    void ClearDymObjList(List<GameObject> l)
    {
        foreach (GameObject obj in l)
        {
            // Unity destroys objects at the end of the frame, but the list is emptied at once so
            // new rows can be added in the same call.
            GameObject.Destroy(obj);
        }
        l.Clear();
    }

    void CreateLeftDymObj()
    {
        ClearDymObjList(mListLeftObj);
        mMapTechScript.Clear();

        // A slot with no techs leaves the list empty.
        if (!mMapTech.ContainsKey(miCurEquipPos))
            return;
        
        List<int> l = mMapTech[miCurEquipPos];
        foreach (int id in l)
        {
            GameObject obj = NGUITools.AddChild(panelLeftFather, panelLeftTemplate);
            // Rows start at the template's position; the table lays them out after repositionNow
            // is set.
            obj.transform.localPosition = panelLeftTemplate.transform.localPosition;
            MagicAddTAddTech script = obj.GetComponent<MagicAddTAddTech>();
            // SetSelTech is handed in as the row's click callback, so selecting a row goes through
            // the usual selection path.
            script.SetInfo(id, SetSelTech);
            obj.SetActive(true);
            mListLeftObj.Add(obj);
            // Keyed by type, so two techs of one type in the same slot would make Add throw.
            mMapTechScript.Add(id / 100, script);
        }

        // Layout is redone, the scroll bar is moved to the top, and arrow visibility is recomputed
        // for the new row count.
        tableLeft.repositionNow = true;
        scrollLeft.scrollValue = 0;
        OnLeftScrollBarChange(scrollLeft);
    }

    void CreateRightDymObj()
    {
        ClearDymObjList(mListRightObj);

        // An equipment type the player owns nothing of leaves the list empty.
        if(!mMapEquip.ContainsKey(miCurEquipPos))
            return;

        List<long> l = mMapEquip[miCurEquipPos];
        foreach (long equipGuid in l)
        {
            GameObject obj = NGUITools.AddChild(panelRightFather, panelRightTemplate);
            obj.transform.localPosition = panelRightTemplate.transform.localPosition;
            MagicAddTAddEquip script = obj.GetComponent<MagicAddTAddEquip>();
            // SetSelEquip is the row's click callback, as with the tech rows.
            script.SetInfo(equipGuid, SetSelEquip);
            obj.SetActive(true);
            mListRightObj.Add(obj);
        }

        tableRight.repositionNow = true;
        scrollRight.scrollValue = 0;
        OnRightScrollBarChange(scrollRight);
    }

    void SetSelTech(int aiTechID)
    {
        // Reselecting the same id does nothing, so the panels are not rebuilt.
        if (miCurSelTechId == aiTechID)
            return;

        miCurSelTechId = aiTechID;

        RefreshCenterUp();
        // The lower panel is refreshed too so its cost row reflects the new tech.
        if (aiTechID > 0)
            RefreshCenterDown();

        if (aiTechID > 0)
        {
            UIResHelper.LoadSpriteRes(PathConfig.MagicUpUI);
        }
    }

    void SetSelEquip(long aiEquipGuid)
    {
        if (miCurSelEquipGuid == aiEquipGuid)
            return;

        miCurSelEquipGuid = aiEquipGuid;

        // RefreshCenterDown ends with RefreshCostInfo, so the cost row follows the equipment
        // choice.
        RefreshCenterDown();
        if (aiEquipGuid > 0)
        {
            UIResHelper.LoadSpriteRes(PathConfig.MagicUpUI);
        }
    }

    void RefreshCenterUp()
    {
        // Exactly one of the tech panel and its empty-state image is shown.
        panelUp.SetActive(miCurSelTechId > 0);
        objNoUpImg.SetActive(miCurSelTechId <= 0);

        if (miCurSelTechId <= 0)
            return;

        RefreshTechInfo();
        RefreshCostInfo();
    }

    void RefreshCenterDown()
    {
        // Exactly one of the equipment panel and its empty-state image is shown.
        panelDown.SetActive(miCurSelEquipGuid > 0);
        panelNoDownImg.SetActive(miCurSelEquipGuid <= 0);
        
        if (miCurSelEquipGuid <= 0)
            return;

        RefreshEquipInfo();
        RefreshCostInfo();
    }

    void SetAttrInfo(UILabel[] nameLabelArr, UILabel[] valueLabelArr, int idx, int attrIdx, int nvalue)
    {
        string tmpStr = string.Empty;
        
        // attrIdx follows the fixed order hit, miss, attack, defence, max hp/shield, speed, which
        // both Refresh methods use through attrKind.
        int value = nvalue * 1;
        STRDIC_TYPE type = STRDIC_TYPE.CommonLimitTime;

        switch (attrIdx)
        {
        // Hit and miss are divided by ten and rounded up, e.g. 25 shows as 3 and -25 as -2.
        case 0: value = Mathf.CeilToInt(value / 10.0f); type = (STRDIC_TYPE)(28 + attrIdx); break;
        case 1: value = Mathf.CeilToInt(value / 10.0f); type = (STRDIC_TYPE)(28 + attrIdx); break;
        case 2: 
        case 3: 
        case 4: type = (STRDIC_TYPE)(28 + attrIdx); break;
        // Speed uses its own string entry; the other kinds use consecutive entries starting at 28,
        // and an unknown kind keeps the CommonLimitTime string.
        case 5: type = STRDIC_TYPE.SailingSpeed; break;
        default: break;
        }

        tmpStr = Table<StrDicField>.GetField((int)type).mStrContent;
        // Positive values get " +" after the name, negative ones a space since the number carries
        // its minus sign, and zero gets nothing.
        if (value > 0)
        {
            tmpStr = tmpStr + " +";
        }
        else if (value < 0)
        {
            tmpStr = tmpStr + " ";
        }
        
        nameLabelArr[idx].text = tmpStr;
        valueLabelArr[idx].text = string.Empty + value;

        BasePropertyType propType = BasePropertyType.ePROYERTY_INVALID;
        switch (attrIdx)
        {
        case 0: propType = BasePropertyType.ePROYERTY_HIT; break;
        case 1: propType = BasePropertyType.ePROYERTY_MISS; break;
        case 2: propType = BasePropertyType.ePROYERTY_ATTACK; break;
        case 3: propType = BasePropertyType.ePROYERTY_DEFENCE; break;
        case 4: propType = BasePropertyType.ePROYERTY_MAX_HP; break;
        case 5: propType = BasePropertyType.ePROYERTY_SPEED; break;
        default: break;
        }

        // Name and value share the color of the matching property type.
        nameLabelArr[idx].color = PlayerInterface.GetAttrColorByID(propType);
        valueLabelArr[idx].color = PlayerInterface.GetAttrColorByID(propType);
    }

    void ClearUpTechAttrInfo()
    {
        for (int i = 0; i < labelUpTechAttrName.Length; ++i)
        {
            labelUpTechAttrName[i].text = string.Empty;
            labelUpTechAttrValue[i].text = string.Empty;
        }
    }
    
    void SetUpTechAttrInfo(int idx, int attridx, int attrvalue)
    {
        SetAttrInfo(labelUpTechAttrName, labelUpTechAttrValue, idx, attridx, attrvalue);
    }
    
    void ClearDownEquipAttrInfo()
    {
        for (int i = 0; i < labelDownEquipAttrName.Length; ++i)
        {
            labelDownEquipAttrName[i].text = string.Empty;
            labelDownEquipAttrValue[i].text = string.Empty;
        }
    }

    void SetDownEquipAttrInfo(int idx, int attridx, int attrvalue)
    {
        SetAttrInfo(labelDownEquipAttrName, labelDownEquipAttrValue, idx, attridx, attrvalue);
    }
    
    void ClearDownTechAttrInfo()
    {
        for (int i = 0; i < labelDownTechAttrName.Length; ++i)
        {
            labelDownTechAttrName[i].text = string.Empty;
            labelDownTechAttrValue[i].text = string.Empty;
        }
    }

    void SetDownTechAttrInfo(int idx, int attridx, int attrvalue)
    {
        SetAttrInfo(labelDownTechAttrName, labelDownTechAttrValue, idx, attridx, attrvalue);
    }

    void RefreshTechInfo()
    {
        // The last two digits of the id are the level, which sets the number of stars: 302 lights
        // stars 0 and 1 and hides the rest.
        int tp = miCurSelTechId % 100;
        for (int i = 0; i < objUpStarArray.Length; ++i)
        {
            if (i <= tp - 1)
            {
                objUpStarArray[i].SetActive(true);
            }
            else
            {
                objUpStarArray[i].SetActive(false);
            }
        }

        MagicAddField maf = Table<MagicAddField>.GetField(miCurSelTechId);
        labelUpTechName.text = maf.mstrName;
        UIResHelper.Get(gameObject).SetSpriteImg_Old(imgUpTech, maf.mstrImgSet, maf.mstrImg);

        // Rows are emptied first because a tech with fewer attributes than the last one would
        // leave old rows visible.
        ClearUpTechAttrInfo();
        int attridx = 0;
        // attrKind moves on for every attribute even when it is skipped, so it always holds the
        // attribute kind, while attridx only counts the label rows that are filled.
        int attrKind = 0;

        if (maf.miHit != 0)
        {
            SetUpTechAttrInfo(attridx++, attrKind, maf.miHit);
        }
        attrKind++;

        if (maf.miMiss != 0)
        {
            SetUpTechAttrInfo(attridx++, attrKind, maf.miMiss);
        }
        attrKind++;

        if (maf.miAttack != 0)
        {
            SetUpTechAttrInfo(attridx++, attrKind, maf.miAttack);
        }
        attrKind++;

        if (maf.miDefence != 0)
        {
            SetUpTechAttrInfo(attridx++, attrKind, maf.miDefence);
        }
        attrKind++;

        if (maf.miMaxHp != 0)
        {
            SetUpTechAttrInfo(attridx++, attrKind, maf.miMaxHp);
        }
        attrKind++;

        if (maf.miSpeed != 0)
        {
            SetUpTechAttrInfo(attridx++, attrKind, maf.miSpeed);
        }
        attrKind++;
    }

    void RefreshEquipInfo()
    {
        // Bag equipment is looked up before ship equipment.
        EquipArchive ua = GetEquipArchive(miCurSelEquipGuid);
        EquipField ef = Table<EquipField>.GetField(ua.mEquipTabID);
        UIResHelper.Get(gameObject).SetSpriteImg_Old(imgDownEquipIcon, ef.mEquipAltasName, ef.mImageName);
        labelDownEquipName.text = ef.mEquipName;
        labelDownEquipLv.text = string.Empty + ef.mUseLevel;

        // The slot name is read from string entries starting at 91, offset by the equipment type.
        labelDownEquipPosName.text = Table<StrDicField>.GetField(91 + ef.mEquipType).mStrContent;
        
        ClearDownEquipAttrInfo();
        int attridx = 0;
        int attrKind = 0;

        // Each shown value is the table's base value plus this item's own value; only nonzero sums
        // get a row, packed from row 0.
        if (ua.mShoot + ef.mShoot != 0)
        {
            SetDownEquipAttrInfo(attridx++, attrKind, ua.mShoot + ef.mShoot);
        }
        attrKind++;

        if (ua.mMiss + ef.mMiss != 0)
        {
            SetDownEquipAttrInfo(attridx++, attrKind, ua.mMiss + ef.mMiss);
        }
        attrKind++;

        if (ua.mAttack + ef.mAttack != 0)
        {
            SetDownEquipAttrInfo(attridx++, attrKind, ua.mAttack + ef.mAttack);
        }
        attrKind++;

        if (ua.mDefence + ef.mDefence != 0)
        {
            SetDownEquipAttrInfo(attridx++, attrKind, ua.mDefence + ef.mDefence);
        }
        attrKind++;

        if (ua.mShield + ef.mShield != 0)
        {
            // Shield goes into the max-hp kind, so it takes that kind's label and color.
            SetDownEquipAttrInfo(attridx++, attrKind, ua.mShield + ef.mShield);
        }
        attrKind++;

        if (ua.mSpeed + ef.mSpeed != 0)
        {
            SetDownEquipAttrInfo(attridx++, attrKind, ua.mSpeed + ef.mSpeed);
        }
        attrKind++;

        ClearDownTechAttrInfo();
        // The second block shows the tech already applied to this item, if any, using the same
        // six-kind order.
        if (ua.mMagicAdd > 0)
        {
            attridx = 0;
            attrKind = 0;

            MagicAddField maf = Table<MagicAddField>.GetField(ua.mMagicAdd);
            if (maf.miHit != 0)
            {
                SetDownTechAttrInfo(attridx++, attrKind, maf.miHit);
            }
            attrKind++;

            if (maf.miMiss != 0)
            {
                SetDownTechAttrInfo(attridx++, attrKind, maf.miMiss);
            }
            attrKind++;

            if (maf.miAttack != 0)
            {
                SetDownTechAttrInfo(attridx++, attrKind, maf.miAttack);
            }
            attrKind++;

            if (maf.miDefence != 0)
            {
                SetDownTechAttrInfo(attridx++, attrKind, maf.miDefence);
            }
            attrKind++;

            if (maf.miMaxHp != 0)
            {
                SetDownTechAttrInfo(attridx++, attrKind, maf.miMaxHp);
            }
            attrKind++;

            if (maf.miSpeed != 0)
            {
                SetDownTechAttrInfo(attridx++, attrKind, maf.miSpeed);
            }
            attrKind++;
        }

        if (ef.mSkillID > 0)
        {
            panelDownSkill.SetActive(true);

            SpellField sf = Table<SpellField>.GetField(ef.mSkillID);
            labelDownSkillName.text = sf.mSpellName;
            labelDownSkillDes.text = sf.mSpellTip;
            // Cooldown is in milliseconds and shown in seconds with one decimal, e.g. 12500 gives
            // "12.5".
            labelDownSkillCD.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent, (sf.cd / 1000.0f).ToString("f1"));
        }
        else
        {
            panelDownSkill.SetActive(false);
        }
    }

    void RefreshCostInfo()
    {
        // The apply button and cost only show when both a tech and an equipment item are selected.
        if (miCurSelTechId <= 0 || miCurSelEquipGuid <= 0)
        {
            panelDownAddBtn.SetActive(false);
            return;
        }

        panelDownAddBtn.SetActive(true);
        MagicAddField maf = Table<MagicAddField>.GetField(miCurSelTechId);
        // The currency icon is reloaded only when the money type differs from the last one shown.
        if (miCurMoneyType != maf.miMagicAddMoneyType)
        {
            miCurMoneyType = maf.miMagicAddMoneyType;
            objDownMoneyIconArray[0].SetActive(true);
            string path = CurrencyField.GetMoneyIconAssetPath(true, miCurMoneyType);
            string name = CurrencyField.GetMoneyIconImgName(true, miCurMoneyType);
            UIResHelper.Get(gameObject).SetSpriteImg_Old(objDownMoneyIconArray[0].GetComponent<UISprite>(), path, name);
        }

        labelDownCostMoneyValue.text = string.Empty + maf.miMagicAddMoney;
        // The cost turns red when the player holds less of that currency than the price, and
        // otherwise gets back the color saved in Init.
        if ((long)Player.PlayerBase.GetCurrencyCount((CurrencyType)maf.miMagicAddMoneyType) < maf.miMagicAddMoney)
        {
            labelDownCostMoneyValue.color = GameTool.StringToColor("FF4C4C");
        }
        else
        {
            labelDownCostMoneyValue.color = mMoneyColor;
        }
    }

    /// <summary>
    /// Returns null when the guid is in neither the bag nor the ship equipment.
    /// </summary>
    EquipArchive GetEquipArchive(long alGuid)
    {
        EquipArchive ua = null;
        if (ua == null)
            ua = ItemOperate.GetEquipArchiveByGUID(alGuid);

        if (ua == null)
            ua = ItemOperate.GetShipEquipArchiveByGUID(alGuid);

        return ua;
    }

    void OnClkAddTab(params object[] arg)
    {
        // Sends the current selection as is; the panel updates when the OnMagicAdd event arrives
        // in OnAddOk.
        MagicAddLogic.EquipMagicAdd((ulong)miCurSelEquipGuid, (uint)miCurSelTechId);
    }

    void OnAddOk(EventArgEx arg)
    {
        // The item now carries the new tech, so its attributes and the affordability of the cost
        // are redrawn.
        RefreshEquipInfo();
        RefreshCostInfo();
    }
}
