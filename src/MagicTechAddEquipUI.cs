/*
 * Applies a magic-add tech to a piece of equipment. The player picks a piece either from the main
 * ship's worn slots or from all owned equipment, then picks one of the owned techs whose slot
 * matches that piece, and confirms. Selection cascades: ChgEquipList rebuilds the equipment list
 * and selects its first entry. SetSelEquip shows that piece's stats and rebuilds the tech list,
 * which resets the tech choice. SetSelTech then fills in the tech's stats and cost. Most user
 * actions are gated on the EquipGradeUI panel's IsLoadResOk and end by calling its LoadRes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MagicTechAddEquipUI : MonoBehaviour
{
    public UILabel[] labelMoney;

    public GameObject objBtnComfirm;

    public UILabel labelTitle;

    public GameObject objNoTechImg;

    public GameObject objNoEquipImg;

    public GameObject objPanelTech;

    public GameObject objPanelEquip;

    public UISprite imgEquipIcon;

    public UISprite potential;

    public UILabel labelEquipName;

    public UILabel labelEquipLv;

    public UILabel labelEquipPosName;

    public UILabel[] labelEquipAttrName;

    public UILabel[] labelEquipAttrValue;

    public UILabel[] labelEquipTechAttrName;

    public UILabel[] labelEquipTechAttrValue;

    public GameObject objPanelFather;

    public GameObject objPanelTemplate;

    public GameObject objPanelFatherEquip;

    public GameObject objPanelTemplateEquip;

    public GameObject[] objUpStarArray;

    public UILabel labelTechName;

    public UISprite imgTechIcon;

    public UILabel[] labelTechAttrName;

    public UILabel[] labelTechAttrValue;

    public UISprite imgCostMoneyIcon;

    public UILabel labelCostMoneyValue;

    public GameObject panelSkill;

    public UILabel labelSkillName;

    public UILabel labelSkillDes;

    public UILabel labelSkillCD;

    public GameObject objToWear;

    public GameObject objToUnWear;

    public GameObject objUpLock;

    public UILabel labelUpEquipGrade;

    private int miCurSelTechId;

    /// <summary>
    /// -1 or any value of zero or less means no piece is selected: the equipment panel is hidden
    /// and the tech list is emptied.
    /// </summary>
    private long miEquipGuid = -1L;

    /// <summary>
    /// Caches the currency shown so the money icon reloads only when the selected tech uses a
    /// different currency; -1 forces the first load.
    /// </summary>
    private int miCurMoneyType = -1;

    /// <summary>
    /// True lists the main ship's equipped slots, false every piece in ItemOperate.Equips; this is
    /// also the list shown on first open.
    /// </summary>
    private bool mbShowWearEquip = true;

    /// <summary>
    /// Tech rows are pooled: they are reused by index and hidden rather than destroyed. Equipment
    /// rows, by contrast, are destroyed and recreated on each rebuild.
    /// </summary>
    private List<GameObject> mTechObjList = new List<GameObject>();

    /// <summary>
    /// Maps equipment guid to its row so the highlight can move between rows; cleared and refilled
    /// on every equipment list rebuild.
    /// </summary>
    private Dictionary<long, MagicAddTAddEquip> mEquipDic = new Dictionary<long, MagicAddTAddEquip>();

    /// <summary>
    /// Keys are full tech row ids (base id * 100 + level), the same values passed to each row's
    /// SetInfo.
    /// </summary>
    private Dictionary<int, MagicAddTAddTech> mTechDic = new Dictionary<int, MagicAddTAddTech>();

    private void Start()
    {
        UIEventListener.Get(this.objBtnComfirm).onClick += new UIEventListener.VoidDelegate(this.OnConfirm);
        UIEventListener.Get(this.objToWear).onClick += new UIEventListener.VoidDelegate(this.OnClkChgEquipList);
        UIEventListener.Get(this.objToUnWear).onClick += new UIEventListener.VoidDelegate(this.OnClkChgEquipList);
        this.RefreshUI();
    }

    private void OnEnable()
    {
        EventMgr.RegisterEvent(EventEnum.OnMagicAdd, new EventMgr.Fun(this.OnAddOk));
    }

    private void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnMagicAdd, new EventMgr.Fun(this.OnAddOk));
    }

    private void RefreshUI()
    {
        this.ChgEquipList(this.mbShowWearEquip);
        this.LoadRes();
    }

    private void OnAddOk(EventArgEx arg)
    {
        // After an add, the current piece's stats and the cost are redrawn with the existing
        // selections; the tech list itself is not rebuilt.
        this.RefreshEquipInfo();
        this.RefreshCostInfo();
        this.LoadRes();
    }

    private void RefreshEquipInfo()
    {
        // Shown stats are the archive's own values added to the table's base values for that
        // equipment type.
        EquipArchive equipArchive = this.GetEquipArchive(this.miEquipGuid);
        EquipField field = Table<EquipField>.GetField(equipArchive.mEquipTabID);
        UIResHelper.SetSpriteImg(this.imgEquipIcon, field.mEquipAltasName, field.mImageName);
        int equipLvUpCapable = ItemOperate.GetEquipLvUpCapable(equipArchive);
        string pathname = string.Empty;
        string spriteName = string.Empty;
        string capableValue = string.Empty;
        ItemOperate.GetEquipCapableAtlas(equipLvUpCapable, out pathname, out spriteName, out capableValue);
        UIResHelper.SetSpriteImg(this.potential.GetComponent<UISprite>(), pathname, spriteName);
        // The lock marker shows while the equipment's use level is above the player's level.
        this.objUpLock.SetActive(field.mUseLevel > Player.PlayerBase.muLevel);
        this.labelUpEquipGrade.text = field.mEquipGradeLv;
        this.labelEquipName.text = field.mColor + field.mEquipName;
        this.labelEquipLv.text = string.Empty + field.mUseLevel;
        // The position name is looked up at EquipPos1 offset by the equipment type, so those
        // string entries must be consecutive by type.
        this.labelEquipPosName.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.EquipPos1 + field.mEquipType).mStrContent;
        this.ClearEquipAttr();
        int idx = 0;
        // Here the equipment stats map onto SetAttrInfo cases 0 to 7 in this order: shoot, miss,
        // attack, defence, shield, speed, crit and crit damage. Shield therefore takes case 4's
        // name and colour, and shoot takes case 0's tenfold percent scaling.
        int attrIdx = 0;
        if (equipArchive.mShoot + field.mShoot != 0)
        {
            this.SetEquipAttrInfo(idx++, attrIdx, equipArchive.mShoot + field.mShoot);
        }
        attrIdx++;
        if (equipArchive.mMiss + field.mMiss != 0)
        {
            this.SetEquipAttrInfo(idx++, attrIdx, equipArchive.mMiss + field.mMiss);
        }
        attrIdx++;
        if (equipArchive.mAttack + field.mAttack != 0)
        {
            this.SetEquipAttrInfo(idx++, attrIdx, equipArchive.mAttack + field.mAttack);
        }
        attrIdx++;
        if (equipArchive.mDefence + field.mDefence != 0)
        {
            this.SetEquipAttrInfo(idx++, attrIdx, equipArchive.mDefence + field.mDefence);
        }
        attrIdx++;
        if (equipArchive.mShield + field.mShield != 0)
        {
            this.SetEquipAttrInfo(idx++, attrIdx, equipArchive.mShield + field.mShield);
        }
        attrIdx++;
        if (equipArchive.mSpeed + field.mSpeed != 0)
        {
            this.SetEquipAttrInfo(idx++, attrIdx, equipArchive.mSpeed + field.mSpeed);
        }
        attrIdx++;
        if (equipArchive.mCrit + field.mCrit != 0)
        {
            this.SetEquipAttrInfo(idx++, attrIdx, equipArchive.mCrit + field.mCrit);
        }
        attrIdx++;
        if (equipArchive.mCritDamage + field.mCritDamage != 0)
        {
            this.SetEquipAttrInfo(idx++, attrIdx, equipArchive.mCritDamage + field.mCritDamage);
        }
        attrIdx++;
        this.ClearEquipTechAttr();
        // A zero mMagicAdd means no tech is applied and the tech panel stays cleared. Otherwise
        // the value is used directly as a full tech row id.
        if (equipArchive.mMagicAdd > 0u)
        {
            idx = 0;
            attrIdx = 0;
            MagicAddField techField = Table<MagicAddField>.GetField(equipArchive.mMagicAdd);
            if (techField.miHit != 0)
            {
                this.SetEquipTechAttrInfo(idx++, attrIdx, techField.miHit);
            }
            attrIdx++;
            if (techField.miMiss != 0)
            {
                this.SetEquipTechAttrInfo(idx++, attrIdx, techField.miMiss);
            }
            attrIdx++;
            if (techField.miAttack != 0)
            {
                this.SetEquipTechAttrInfo(idx++, attrIdx, techField.miAttack);
            }
            attrIdx++;
            if (techField.miDefence != 0)
            {
                this.SetEquipTechAttrInfo(idx++, attrIdx, techField.miDefence);
            }
            attrIdx++;
            if (techField.miMaxHp != 0)
            {
                this.SetEquipTechAttrInfo(idx++, attrIdx, techField.miMaxHp);
            }
            attrIdx++;
            if (techField.miSpeed != 0)
            {
                this.SetEquipTechAttrInfo(idx++, attrIdx, techField.miSpeed);
            }
            attrIdx++;
            if (techField.miCrit != 0)
            {
                this.SetEquipTechAttrInfo(idx++, attrIdx, techField.miCrit);
            }
            attrIdx++;
            if (techField.miCritDamage != 0)
            {
                this.SetEquipTechAttrInfo(idx++, attrIdx, techField.miCritDamage);
            }
            attrIdx++;
            if (techField.miVampire != 0)
            {
                this.SetEquipTechAttrInfo(idx++, attrIdx, techField.miVampire);
            }
            attrIdx++;
        }
    }

    private void RefreshTechInfo()
    {
        // The first techLv stars are lit. For example, level 2 with five stars lights indexes 0
        // and 1 and hides 2 to 4.
        int techLv = this.miCurSelTechId % 100;
        for (int i = 0; i < this.objUpStarArray.Length; i++)
        {
            if (i <= techLv - 1)
            {
                this.objUpStarArray[i].SetActive(true);
            }
            else
            {
                this.objUpStarArray[i].SetActive(false);
            }
        }
        MagicAddField field = Table<MagicAddField>.GetField(this.miCurSelTechId);
        this.labelTechName.text = field.mstrName;
        UIResHelper.SetSpriteImg(this.imgTechIcon, field.mstrImgSet, field.mstrImg);
        this.ClearTechAttrInfo();
        int idx = 0;
        int attrIdx = 0;
        if (field.miHit != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miHit);
        }
        attrIdx++;
        if (field.miMiss != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miMiss);
        }
        attrIdx++;
        if (field.miAttack != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miAttack);
        }
        attrIdx++;
        if (field.miDefence != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miDefence);
        }
        attrIdx++;
        if (field.miMaxHp != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miMaxHp);
        }
        attrIdx++;
        if (field.miSpeed != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miSpeed);
        }
        attrIdx++;
        if (field.miCrit != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miCrit);
        }
        attrIdx++;
        if (field.miCritDamage != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miCritDamage);
        }
        attrIdx++;
        if (field.miVampire != 0)
        {
            this.SetTechAttrInfo(idx++, attrIdx, field.miVampire);
        }
        attrIdx++;
    }

    private void RefreshCostInfo()
    {
        MagicAddField field = Table<MagicAddField>.GetField(this.miCurSelTechId);
        if (this.miCurMoneyType != field.miMagicAddMoneyType)
        {
            this.miCurMoneyType = field.miMagicAddMoneyType;
            string textureName = CurrencyField.GetMoneyIconAssetPath(true, this.miCurMoneyType);
            string iconName = CurrencyField.GetMoneyIconImgName(true, this.miCurMoneyType);
            UIResHelper.SetSpriteImg(this.imgCostMoneyIcon, textureName, iconName);
        }
        this.labelCostMoneyValue.text = string.Empty + field.miMagicAddMoney;
        // The cost label turns the colour parsed from the hex string when the player holds less of
        // that currency than the cost, and green otherwise.
        if ((long)((ulong)Player.PlayerBase.GetCurrencyCount((CurrencyType)field.miMagicAddMoneyType)) < field.miMagicAddMoney)
        {
            this.labelCostMoneyValue.color = GameTool.StringToColor("FF4C4C");
        }
        else
        {
            this.labelCostMoneyValue.color = Color.green;
        }
    }

    private void RefreshTechList()
    {
        // Clearing the map first means SetSelTech(0) finds no old row to unhighlight; it then
        // resets the selected tech and shows the no-tech image.
        this.mTechDic.Clear();
        this.SetSelTech(0);
        for (int i = 0; i < this.mTechObjList.Count; i++)
        {
            this.mTechObjList[i].SetActive(false);
        }
        // With no piece selected, every pooled row stays hidden and only the scroll and layout are
        // reset.
        if (this.miEquipGuid <= 0L)
        {
            this.objPanelFather.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0f;
            this.objPanelFather.GetComponent<UITable>().repositionNow = true;
            return;
        }
        EquipArchive equipArchive = this.GetEquipArchive(this.miEquipGuid);
        EquipField field = Table<EquipField>.GetField(equipArchive.mEquipTabID);
        int techObjIdx = 0;
        // Walks the open table in its own order and keeps techs the player owns whose
        // current-level row matches this equipment type. For example, base id 7 owned at level 2
        // gives row 702.
        foreach (MagicAddOpenField current in Table<MagicAddOpenField>.GetElemAt())
        {
            int miID = current.miID;
            if (HomeDataSource.Technologys.ContainsKey(miID))
            {
                int techId = miID * 100 + (int)HomeDataSource.Technologys[miID].muTechnologyLevel;
                MagicAddField techField = Table<MagicAddField>.GetField(techId);
                if (techField.miEquipPos == field.mEquipType)
                {
                    GameObject gameObject = null;
                    // The pool grows only when this equipment has more matching techs than any
                    // earlier rebuild did.
                    if (techObjIdx >= this.mTechObjList.Count)
                    {
                        gameObject = NGUITools.AddChild(this.objPanelFather, this.objPanelTemplate);
                        gameObject.transform.localPosition = this.objPanelTemplate.transform.localPosition;
                        this.mTechObjList.Add(gameObject);
                    }
                    else
                    {
                        gameObject = this.mTechObjList[techObjIdx];
                    }
                    MagicAddTAddTech component = gameObject.GetComponent<MagicAddTAddTech>();
                    // True removes the AllMember prefix from the row's stat names.
                    component.SetInfo(techId, new MagicAddTAddTech.CallBackFun(this.SetSelTechCallBack), true);
                    gameObject.SetActive(true);
                    techObjIdx++;
                    // Dictionary.Add throws on a repeated key, so the open table must not list the
                    // same base id twice.
                    this.mTechDic.Add(techId, component);
                }
            }
        }
        // Resets the scroll to the top and asks the table to lay out again after rows were shown
        // or hidden.
        this.objPanelFather.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0f;
        this.objPanelFather.GetComponent<UITable>().repositionNow = true;
    }

    private void RefreshEquipList()
    {
        // GetComponentsInChildren with no argument returns only active rows, and only those are
        // destroyed.
        MagicAddTAddEquip[] componentsInChildren = this.objPanelFatherEquip.GetComponentsInChildren<MagicAddTAddEquip>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            NGUITools.Destroy(componentsInChildren[i].gameObject);
        }
        // The first listed guid becomes the selection; it stays 0 for an empty list, which
        // SetSelEquip shows as no equipment.
        long firstGuid = 0L;
        List<long> list = new List<long>();
        if (this.mbShowWearEquip)
        {
            ShipArchive mainShip = Player.GetMainShip(Player.MainShipGuid);
            foreach (GUID slotGuid in mainShip.mEquipGUID)
            {
                if (slotGuid.Value > 0L)
                {
                    list.Add(slotGuid.Value);
                }
            }
        }
        else
        {
            foreach (EquipArchive equip in ItemOperate.Equips.Values)
            {
                if (equip.mEquipGUID.Value > 0L)
                {
                    list.Add(equip.mEquipGUID.Value);
                }
            }
        }
        this.mEquipDic.Clear();
        foreach (long equipGuid in list)
        {
            if (equipGuid <= 0L)
            {
                continue;
            }
            GameObject gameObject = NGUITools.AddChild(this.objPanelFatherEquip, this.objPanelTemplateEquip);
            gameObject.transform.localPosition = this.objPanelTemplateEquip.transform.localPosition;
            MagicAddTAddEquip component = gameObject.GetComponent<MagicAddTAddEquip>();
            component.SetInfo(equipGuid, new MagicAddTAddEquip.CallBackFun(this.SetSelEquipCallBack));
            gameObject.SetActive(true);
            this.mEquipDic.Add(equipGuid, component);
            if (firstGuid == 0L)
            {
                firstGuid = equipGuid;
            }
        }
        // If the first guid equals the guid already selected, SetSelEquip only toggles the panels
        // and returns. The equipment info and tech list then stay as they were.
        this.SetSelEquip(firstGuid);
        this.objPanelFatherEquip.GetComponent<UIDraggablePanel>().verticalScrollBar.scrollValue = 0f;
        this.objPanelFatherEquip.GetComponent<UITable>().repositionNow = true;
    }

    private void SetEquipAttrInfo(int idx, int attridx, int attrvalue)
    {
        this.SetAttrInfo(this.labelEquipAttrName, this.labelEquipAttrValue, idx, attridx, attrvalue);
    }

    private void ClearEquipAttr()
    {
        this.ClearAttr(this.labelEquipAttrName, this.labelEquipAttrValue);
    }

    private void SetEquipTechAttrInfo(int idx, int attridx, int attrvalue)
    {
        this.SetAttrInfo(this.labelEquipTechAttrName, this.labelEquipTechAttrValue, idx, attridx, attrvalue);
    }

    private void ClearEquipTechAttr()
    {
        this.ClearAttr(this.labelEquipTechAttrName, this.labelEquipTechAttrValue);
    }

    private void SetTechAttrInfo(int idx, int attridx, int attrvalue)
    {
        this.SetAttrInfo(this.labelTechAttrName, this.labelTechAttrValue, idx, attridx, attrvalue);
    }

    private void ClearTechAttrInfo()
    {
        this.ClearAttr(this.labelTechAttrName, this.labelTechAttrValue);
    }

    private void ClearAttr(UILabel[] nameLabelArr, UILabel[] valueLabelArr)
    {
        for (int i = 0; i < nameLabelArr.Length; i++)
        {
            nameLabelArr[i].text = string.Empty;
            valueLabelArr[i].text = string.Empty;
        }
    }

    private void SetSelTechCallBack(int aiTechID)
    {
        this.SetSelTech(aiTechID);
        this.LoadRes();
    }

    private void SetSelTech(int aiTechID)
    {
        // Until the main equipment UI reports its resources loaded, tech selection is ignored and
        // the previous selection stays.
        if (!this.IsLoadResOk())
        {
            return;
        }
        this.objPanelTech.SetActive(aiTechID > 0);
        this.objNoTechImg.SetActive(aiTechID <= 0);
        // Panel visibility is updated before this check, so reselecting the same id still fixes
        // which panel is shown.
        if (this.miCurSelTechId == aiTechID)
        {
            return;
        }
        if (this.mTechDic.ContainsKey(this.miCurSelTechId))
        {
            this.mTechDic[this.miCurSelTechId].SetSel(false);
        }
        this.miCurSelTechId = aiTechID;
        if (this.mTechDic.ContainsKey(this.miCurSelTechId))
        {
            this.mTechDic[this.miCurSelTechId].SetSel(true);
        }
        // An id of zero or less stops here, before any table lookup.
        if (this.miCurSelTechId <= 0)
        {
            return;
        }
        this.RefreshTechInfo();
        this.RefreshCostInfo();
    }

    private void SetSelEquipCallBack(long alGuid)
    {
        this.SetSelEquip(alGuid);
        this.LoadRes();
    }

    private void SetSelEquip(long alGuid)
    {
        // Unlike SetSelTech, this has no loading gate.
        this.objPanelEquip.SetActive(alGuid > 0L);
        this.objNoEquipImg.SetActive(alGuid <= 0L);
        if (this.miEquipGuid == alGuid)
        {
            return;
        }
        if (this.mEquipDic.ContainsKey(this.miEquipGuid))
        {
            this.mEquipDic[this.miEquipGuid].SetSel(false);
        }
        this.miEquipGuid = alGuid;
        if (this.mEquipDic.ContainsKey(this.miEquipGuid))
        {
            this.mEquipDic[this.miEquipGuid].SetSel(true);
        }
        // With no piece selected, the archive lookup is skipped but the tech list is still
        // rebuilt, which hides all its rows.
        if (this.miEquipGuid <= 0L)
        {
            this.RefreshTechList();
            return;
        }
        this.RefreshEquipInfo();
        this.RefreshTechList();
    }

    /// <summary>
    /// Works like the row widget's version but keeps the AllMember prefix and puts a space before
    /// the sign. For example, attack 150 gives the name followed by " +" and the value "150".
    /// </summary>
    private void SetAttrInfo(UILabel[] nameLabelArr, UILabel[] valueLabelArr, int idx, int attrIdx, int nvalue)
    {
        string attrName = string.Empty;
        string unit = string.Empty;
        float value = (float)nvalue * 1f;
        STRDIC_TYPE stringtype = STRDIC_TYPE.CommonLimitTime;
        BasePropertyType propertytype = BasePropertyType.ePROYERTY_INVALID;
        switch (attrIdx)
        {
            case 0:
                value = (float)Mathf.CeilToInt(value / 10f);
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_HIT;
                unit = "%";
                break;
            case 1:
                value = (float)Mathf.CeilToInt(value / 10f);
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_MISS;
                unit = "%";
                break;
            case 2:
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_ATTACK;
                break;
            case 3:
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_DEFENCE;
                break;
            case 4:
                stringtype = STRDIC_TYPE.Hit + attrIdx;
                propertytype = BasePropertyType.ePROYERTY_MAX_HP;
                break;
            case 5:
                stringtype = STRDIC_TYPE.SailingSpeed;
                propertytype = BasePropertyType.ePROYERTY_SPEED;
                break;
            case 6:
                stringtype = STRDIC_TYPE.Critical;
                propertytype = BasePropertyType.ePROYERTY_CRITICAL;
                unit = "%";
                break;
            case 7:
                stringtype = STRDIC_TYPE.CritDamage;
                propertytype = BasePropertyType.ePROYERTY_CRITDAMAGE;
                unit = "%";
                break;
            case 8:
                stringtype = STRDIC_TYPE.Vampire;
                propertytype = BasePropertyType.ePROYERTY_VAMPIRE;
                unit = "%";
                break;
        }
        attrName = StrDicField.GetStr(STRDIC_TYPE.AllMember) + StrDicField.GetStr(stringtype);
        if (value > 0f)
        {
            attrName += " +";
        }
        else
        {
            if (value < 0f)
            {
                attrName += " ";
            }
        }
        if (idx >= nameLabelArr.Length)
        {
            return;
        }
        nameLabelArr[idx].text = attrName;
        valueLabelArr[idx].text = string.Empty + value + unit;
        nameLabelArr[idx].color = PlayerInterface.GetAttrColorByID(propertytype);
        valueLabelArr[idx].color = PlayerInterface.GetAttrColorByID(propertytype);
    }

    private EquipArchive GetEquipArchive(long alGuid)
    {
        // Looks in the player's item equipment first, then in ship equipment; returns null when
        // neither has the guid.
        EquipArchive result = null;
        if (result == null)
        {
            result = ItemOperate.GetEquipArchiveByGUID(alGuid);
        }
        if (result == null)
        {
            result = ItemOperate.GetShipEquipArchiveByGUID(alGuid);
        }
        return result;
    }

    private void OnConfirm(GameObject obj)
    {
        if (!this.IsLoadResOk())
        {
            return;
        }
        // Outside the player's own home, applying is allowed only when the home owner is a friend
        // or the home is an alliance member's. Otherwise a tip is shown and nothing is sent.
        if (!HomeDataSource.IsInSelfHome() && !RelationMgr.IsFriend(OtherPlayer.PlayerGuid) && !HomeDataSource.InAllianceMemberHome())
        {
            CommonTip.PushMsg(STRDIC_TYPE.NotFriendCantOpFun, new object[0]);
            return;
        }
        // Sends the current selections; the panel redraws when the OnMagicAdd event arrives, not
        // here.
        MagicAddLogic.EquipMagicAdd((ulong)this.miEquipGuid, (uint)this.miCurSelTechId);
    }

    private void OnClkChgEquipList(GameObject obj)
    {
        if (!this.IsLoadResOk())
        {
            return;
        }
        // The button clicked picks the list: objToWear switches to worn equipment, and objToUnWear
        // to all equipment.
        this.ChgEquipList(obj == this.objToWear);
        this.LoadRes();
    }

    private void ChgEquipList(bool abWear)
    {
        this.mbShowWearEquip = abWear;
        // Only the button that switches to the other list is visible.
        this.objToWear.SetActive(!this.mbShowWearEquip);
        this.objToUnWear.SetActive(this.mbShowWearEquip);
        this.RefreshEquipList();
    }

    private void LoadRes()
    {
        // Forwards to the EquipGradeUI panel's LoadRes when that UI and its component exist, and
        // does nothing otherwise.
        GameObject equipGradeUI = UIMgr.GetInstence().GetUIObject(PathConfig.EquipGradeUI);
        if (equipGradeUI == null)
        {
            return;
        }
        EquipGradeMainUI equipGradeMainUI = equipGradeUI.GetComponent<EquipGradeMainUI>();
        if (equipGradeMainUI == null)
        {
            return;
        }
        equipGradeMainUI.LoadRes();
    }

    private bool IsLoadResOk()
    {
        // Returns false while the EquipGradeUI panel is not open, so every action gated on it does
        // nothing.
        GameObject equipGradeUI = UIMgr.GetInstence().GetUIObject(PathConfig.EquipGradeUI);
        if (equipGradeUI == null)
        {
            return false;
        }
        EquipGradeMainUI equipGradeMainUI = equipGradeUI.GetComponent<EquipGradeMainUI>();
        if (equipGradeMainUI == null)
        {
            return false;
        }
        return equipGradeMainUI.IsLoadResOk();
    }
}
