/*
 * Fills an equipment panel from an EquipArchive plus its EquipField table row. It shows the name,
 * use level, type, icon, grade label, base attributes up to MaxAttrCount, bonus lines from a
 * MagicAddField row, capability text and a potential sprite. ShowGradeEquip looks the archive up
 * by GUID in the package or on the ship. ShowNewEquip builds a preview of the next grade by
 * rescaling each rolled attribute into the next row's range. Both end in ShowEquipInfo, and the
 * GUID, source flag and preview are kept for EquipObjOnClick's tooltip.
 */
using UnityEngine;

public class EquipGradeEquip : MonoBehaviour
{
    public UISprite EquipIcon;
    public UILabel EquipGradeLV;//装备等阶信息
    public UILabel EquipName;//装备名字
    public UILabel UseLevel;//装备等级
    public UILabel EquipType;//装备类别
    public UILabel[] BaseAttrName;//基本属性名
    public UILabel[] BaseAttrValue;//基本属性值
    /// <summary>
    /// This caps the base attributes ShowEquipInfo writes. SetAttrExInfo keeps writing after the
    /// last base slot without this cap, so the label arrays' length bounds the total lines.
    /// </summary>
    public int MaxAttrCount = 3;//最大属性数量
    public GameObject UseLevelLabel;
    /// <summary>
    /// Optional: every use is null-checked, so a panel without a capability label still works.
    /// </summary>
    public UILabel LevelupCapable;
    /// <summary>
    /// Shown when the equipment's use level is above the player's level.
    /// </summary>
    public GameObject CanUse = null;
    public GameObject EquipObj;
    public GameObject potential;

    /// <summary>
    /// Set by ShowGradeEquip; EquipObjOnClick uses it with mIsPackage to reopen the tooltip for the
    /// same item.
    /// </summary>
    private long mEquipGUID = 0;
    private bool mIsPackage = false;
    /// <summary>
    /// The preview archive from ShowNewEquip; while set, the tooltip shows it instead of the GUID
    /// lookup.
    /// </summary>
    EquipArchive mNewEquip = null;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Blanks every widget this panel fills. Unlike LevelupCapable, CanUse and potential are used
    /// without a null check, so they must be assigned.
    /// </summary>
    public void Clear()
    {
        foreach (UILabel name in BaseAttrName)
        {
            name.text = string.Empty;
        }
        foreach (UILabel value in BaseAttrValue)
        {
            value.text = string.Empty;
        }
        EquipGradeLV.text = string.Empty;
        EquipName.text = string.Empty;
        UseLevel.text = string.Empty;
        EquipType.text = string.Empty;
        if (null != LevelupCapable)
        {
            LevelupCapable.text = string.Empty;
        }
        EquipIcon.atlas = null;
        CanUse.SetActive(false);
        potential.GetComponent<UISprite>().atlas = null;
        potential.GetComponent<UISprite>().spriteName = null;
    }

    //窗体关闭后，隐藏掉tooltip    
    void OnDestroy()
    {
        // Closing the panel also hides any equipment tooltip opened from it.
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
    }

    /// <summary>
    /// Entry point for an existing item: the GUID and source flag are stored for tooltips before
    /// the archive is looked up and shown.
    /// </summary>
    public void ShowGradeEquip(long uEquipGUID, bool IsPackage)
    {
        foreach (UILabel name in BaseAttrName)
        {
            name.text = string.Empty;
        }
        foreach (UILabel value in BaseAttrValue)
        {
            value.text = string.Empty;
        }
        mEquipGUID = uEquipGUID;
        EquipArchive Equip = null;
        mIsPackage = IsPackage;
        // The flag picks the lookup, package equipment or equipment fitted on the ship.
        if (mIsPackage)
        {
            Equip = ItemOperate.GetEquipArchiveByGUID(mEquipGUID);
        }
        else
        {
            Equip = ItemOperate.GetShipEquipArchiveByGUID(mEquipGUID);
        }

        ShowEquipInfo(Equip);
    }
    /// <summary>
    /// The attribute labels are cleared first, so lines from a previous item don't remain when this
    /// one fills fewer slots.
    /// </summary>
    void ShowEquipInfo(EquipArchive Equip)
    {
        foreach (UILabel name in BaseAttrName)
        {
            name.text = string.Empty;
        }
        foreach (UILabel value in BaseAttrValue)
        {
            value.text = string.Empty;
        }

        EquipField TbEquip = Table<EquipField>.GetField(Equip.mEquipTabID);
        EquipName.text = TbEquip.mColor + TbEquip.mEquipName;
        // A use level above the player's shows the CanUse marker and a red level; an equal or
        // lower one shows green, using NGUI [RRGGBB] color codes.
        if (TbEquip.mUseLevel > Player.PlayerBase.muLevel)
        {
            CanUse.SetActive(true);
        }
        else
        {
            CanUse.SetActive(false);
        }
        if (TbEquip.mUseLevel > Player.PlayerBase.muLevel)
        {
            UseLevel.text = "[FF0000]" + TbEquip.mUseLevel;
        }
        else
        {
            UseLevel.text = "[00FF00]" + TbEquip.mUseLevel;
        }
        // The type name comes from the table row's equip-point value.
        EquipType.text = EquipToolTip.GetEquipTypeNameByPoint((EquipPoint)TbEquip.mEquipType);
        UIResHelper.SetSpriteImg(EquipIcon, TbEquip.mEquipAltasName, TbEquip.mImageName);
        // The grade label is hidden entirely when the row has no grade text.
        if (TbEquip.mEquipGradeLv != string.Empty)
        {
            EquipGradeLV.gameObject.SetActive(true);
            EquipGradeLV.text = TbEquip.mEquipGradeLv;
        }
        else
        {
            EquipGradeLV.gameObject.SetActive(false);
        }

        // Each attribute is the archive value plus the table base value. It takes the next free
        // slot only if positive and slots remain, in the fixed order attack, miss, hit, defence,
        // shield, speed, crit, crit damage, vampire. For example, attack 50, miss 0, hit 30,
        // defence 20 and shield 40 with MaxAttrCount 3 fill attack, hit and defence, and shield is
        // dropped.
        int iAttrCategory = 0;
        int iAttrValue = 0;
        iAttrValue = Equip.mAttack + TbEquip.mAttack;
        if (iAttrValue > 0 && iAttrCategory < MaxAttrCount)
        {
            SetAttrInfo(BaseAttrName[iAttrCategory], BaseAttrValue[iAttrCategory], BasePropertyType.ePROYERTY_ATTACK, iAttrValue);
            iAttrCategory++;
        }
        iAttrValue = Equip.mMiss + TbEquip.mMiss;
        if (iAttrValue > 0 && iAttrCategory < MaxAttrCount)
        {
            SetAttrInfo(BaseAttrName[iAttrCategory], BaseAttrValue[iAttrCategory], BasePropertyType.ePROYERTY_MISS, iAttrValue);
            iAttrCategory++;
        }
        iAttrValue = Equip.mShoot + TbEquip.mShoot;
        if (iAttrValue > 0 && iAttrCategory < MaxAttrCount)
        {
            SetAttrInfo(BaseAttrName[iAttrCategory], BaseAttrValue[iAttrCategory], BasePropertyType.ePROYERTY_HIT, iAttrValue);
            iAttrCategory++;
        }
        iAttrValue = Equip.mDefence + TbEquip.mDefence;
        if (iAttrValue > 0 && iAttrCategory < MaxAttrCount)
        {
            SetAttrInfo(BaseAttrName[iAttrCategory], BaseAttrValue[iAttrCategory], BasePropertyType.ePROYERTY_DEFENCE, iAttrValue);
            iAttrCategory++;
        }
        iAttrValue = Equip.mShield + TbEquip.mShield;
        if (iAttrValue > 0 && iAttrCategory < MaxAttrCount)
        {
            SetAttrInfo(BaseAttrName[iAttrCategory], BaseAttrValue[iAttrCategory], BasePropertyType.ePROYERTY_MAX_HP, iAttrValue);
            iAttrCategory++;
        }
        iAttrValue = Equip.mSpeed + TbEquip.mSpeed;
        if (iAttrValue > 0 && iAttrCategory < MaxAttrCount)
        {
            SetAttrInfo(BaseAttrName[iAttrCategory], BaseAttrValue[iAttrCategory], BasePropertyType.ePROYERTY_SPEED, iAttrValue);
            iAttrCategory++;
        }
        iAttrValue = Equip.mCrit + TbEquip.mCrit;
        if (iAttrValue > 0 && iAttrCategory < MaxAttrCount)
        {
            SetAttrInfo(BaseAttrName[iAttrCategory], BaseAttrValue[iAttrCategory], BasePropertyType.ePROYERTY_CRITICAL, iAttrValue);
            iAttrCategory++;
        }
        iAttrValue = Equip.mCritDamage + TbEquip.mCritDamage;
        if (iAttrValue > 0 && iAttrCategory < MaxAttrCount)
        {
            SetAttrInfo(BaseAttrName[iAttrCategory], BaseAttrValue[iAttrCategory], BasePropertyType.ePROYERTY_CRITDAMAGE, iAttrValue);
            iAttrCategory++;
        }
        iAttrValue = Equip.mVampire + TbEquip.mVampire;
        if (iAttrValue > 0 && iAttrCategory < MaxAttrCount)
        {
            SetAttrInfo(BaseAttrName[iAttrCategory], BaseAttrValue[iAttrCategory], BasePropertyType.ePROYERTY_VAMPIRE, iAttrValue);
            iAttrCategory++;
        }

        // Bonus lines start at the first slot after the base attributes.
        SetAttrExInfo(Equip.mMagicAdd, iAttrCategory);
        if (null != LevelupCapable)
        {
            // The capability value is turned into an atlas, a sprite name and localized text; only
            // the text is used for the label.
            int Capable = ItemOperate.GetEquipLvUpCapable(Equip);
            string mSpriteAltas = string.Empty;
            string mSpriteName = string.Empty;
            string mLocalization = string.Empty;
            ItemOperate.GetEquipCapableAtlas(Capable, out mSpriteAltas, out mSpriteName, out mLocalization);
            LevelupCapable.text = mLocalization;
        }
        // A SpriteLoader that no PanelLoader has applied yet is reused with this piece's potential
        // sprite.
        {
            // The same capability lookup is repeated so its atlas and sprite name can be handed to
            // the loader on the potential object, whether or not LevelupCapable exists.
            int Capable = ItemOperate.GetEquipLvUpCapable(Equip);
            string mSpriteAltas = string.Empty;
            string mSpriteName = string.Empty;
            string mLocalization = string.Empty;
            ItemOperate.GetEquipCapableAtlas(Capable, out mSpriteAltas, out mSpriteName, out mLocalization);
            SpriteLoader loader = potential.GetComponent<SpriteLoader>();
            if (null == loader)
                loader = potential.AddComponent<SpriteLoader>();
            loader.atlasPath = mSpriteAltas;
            loader.spriteName = mSpriteName;
        }
    }

    /// <summary>
    /// Writes gold-colored party-wide bonus lines from a MagicAddField row. It starts at liAttrIdx
    /// and advances one slot per positive field; ID 0 means no bonus and writes nothing.
    /// </summary>
    void SetAttrExInfo(uint aiMagicID, int liAttrIdx)
    { 
        if(aiMagicID<=0)
        {
            return;
        }

        MagicAddField tbMagic = Table<MagicAddField>.GetField(aiMagicID);

        string strAll = StrDicField.GetStr(STRDIC_TYPE.AllMember);
        if(tbMagic.miHit > 0)
        {
            BaseAttrName[liAttrIdx].text = "[FFAA00]" + strAll + StrDicField.GetStr(STRDIC_TYPE.Hit);
            // Hit and miss are divided by ten and rounded up, so 25 shows 3; the other bonus
            // fields are shown as stored.
            int iValue = Mathf.CeilToInt(tbMagic.miHit / 10.0f);
            BaseAttrValue[liAttrIdx].text = "[FFAA00]" + iValue;
            liAttrIdx++;
        }

        if (tbMagic.miMiss > 0)
        {
            BaseAttrName[liAttrIdx].text = "[FFAA00]" + strAll + StrDicField.GetStr(STRDIC_TYPE.Miss);
            int iValue = Mathf.CeilToInt(tbMagic.miMiss / 10.0f);
            BaseAttrValue[liAttrIdx].text = "[FFAA00]" +  iValue;
            liAttrIdx++;
        }      

        if(tbMagic.miAttack > 0)
        {
            BaseAttrName[liAttrIdx].text = "[FFAA00]" + strAll + StrDicField.GetStr(STRDIC_TYPE.Attack);
            BaseAttrValue[liAttrIdx].text = "[FFAA00]" + tbMagic.miAttack;
            liAttrIdx++;
        }

        if (tbMagic.miDefence > 0)
        {
            BaseAttrName[liAttrIdx].text = "[FFAA00]" + strAll + StrDicField.GetStr(STRDIC_TYPE.Defence);
            BaseAttrValue[liAttrIdx].text = "[FFAA00]" + tbMagic.miDefence;
            liAttrIdx++;
        }

        if (tbMagic.miMaxHp > 0)
        {
            // The max HP field is labelled with the Shield text, the same as in SetAttrInfo.
            BaseAttrName[liAttrIdx].text = "[FFAA00]" + strAll + StrDicField.GetStr(STRDIC_TYPE.Shield);
            BaseAttrValue[liAttrIdx].text = "[FFAA00]" + tbMagic.miMaxHp;
            liAttrIdx++;
        }

        if (tbMagic.miSpeed > 0)
        {
            BaseAttrName[liAttrIdx].text = "[FFAA00]" + strAll + StrDicField.GetStr(STRDIC_TYPE.Speed);
            BaseAttrValue[liAttrIdx].text = "[FFAA00]" + tbMagic.miSpeed;
            liAttrIdx++;
        }

    }

    /// <summary>
    /// Labels one base attribute. It picks the localized name and an optional % suffix by type,
    /// scales hit and miss, and colors both labels by type.
    /// </summary>
    void SetAttrInfo(UILabel nameLabel, UILabel valueLabel, BasePropertyType type, int nvalue)
    {
        string attrName = string.Empty;
        string endChar = string.Empty;

        int uvalue = nvalue * 1;
        // Fallback text used for any type the switch doesn't list.
        STRDIC_TYPE enumStr = STRDIC_TYPE.CommonLimitTime;
        switch (type)
        {
            case BasePropertyType.ePROYERTY_HIT:
                {
                    // Hit and miss are divided by ten and rounded up, so 15 shows 2%. Crit, crit
                    // damage and vampire keep their value and add a % sign.
                    uvalue = Mathf.CeilToInt(uvalue / 10.0f);
                    enumStr = STRDIC_TYPE.Hit;
                    endChar = "%";
                }
                break;
            case BasePropertyType.ePROYERTY_MISS:
                {
                    uvalue = Mathf.CeilToInt(uvalue / 10.0f);
                    enumStr = STRDIC_TYPE.Miss;
                    endChar = "%";
                }
                break;
            case BasePropertyType.ePROYERTY_ATTACK:
                {
                    enumStr = STRDIC_TYPE.Attack;
                }
                break;
            case BasePropertyType.ePROYERTY_DEFENCE:
                {
                    enumStr = STRDIC_TYPE.Defence;
                }
                break;
            case BasePropertyType.ePROYERTY_MAX_HP:
                {
                    enumStr = STRDIC_TYPE.Shield;
                }
                break;
            case BasePropertyType.ePROYERTY_SPEED:
                {
                    enumStr = STRDIC_TYPE.SailingSpeed;
                }
                break;
            case BasePropertyType.ePROYERTY_CRITICAL:
                {
                    enumStr = STRDIC_TYPE.Critical;
                    endChar = "%";
                }
                break;
            case BasePropertyType.ePROYERTY_CRITDAMAGE:
                {
                    enumStr = STRDIC_TYPE.CritDamage;
                    endChar = "%";
                }
                break;
            case BasePropertyType.ePROYERTY_VAMPIRE:
                {
                    enumStr = STRDIC_TYPE.Vampire;
                    endChar = "%";
                }
                break;
        }

        // Every name gets the AllMember prefix.
        attrName = StrDicField.GetStr(STRDIC_TYPE.AllMember) + StrDicField.GetStr(enumStr);
        nameLabel.text = attrName;
        valueLabel.text = "" + uvalue + endChar;
        nameLabel.color = PlayerInterface.GetAttrColorByID(type);
        valueLabel.color = PlayerInterface.GetAttrColorByID(type);
    }
    void EquipObjOnClick(GameObject go)
    {
        // A preview set by ShowNewEquip takes precedence; ShowGradeEquip does not reset mNewEquip.
        if (mNewEquip != null)
        {
            EquipToolTip.ShowToolTip(mNewEquip);
        }
        else
        {
            EquipToolTip.ShowToolTip(mEquipGUID, mIsPackage);
        }
    }

    /// <summary>
    /// Builds a next-grade preview. It copies the archive, switches the copy to the grade table's
    /// next equipment ID, rescales the rolled attributes to the new row's ranges, then stores and
    /// displays the copy.
    /// </summary>
    public void ShowNewEquip(EquipArchive pEquip)
    {
        EquipField olfTabEquip = Table<EquipField>.GetField(pEquip.mEquipTabID);
        // The grade table is keyed by the same table ID and gives the next equipment's ID. The old
        // row supplies each attribute's old maximum.
        EquipGradeField olfTabEquipGrade = Table<EquipGradeField>.GetField(pEquip.mEquipTabID);

        EquipField NewTabEquip = Table<EquipField>.GetField(olfTabEquipGrade.mNextEquipID);

        EquipArchive newArchive = new EquipArchive();
        pEquip.CopyTo(newArchive);
        newArchive.mEquipTabID = (uint)NewTabEquip.mEquipID;
        int iAttrValue = 0;
        int Attr;
        int NewAttr;
        // Hit is rescaled whenever the next row has a base hit value, reading the source archive.
        // Every other attribute is rescaled only when the copy holds a positive roll.
        if (NewTabEquip.mShoot > 0)
        {
            Attr = pEquip.mShoot;
            // The rescale takes the roll's share of the old maximum, clamped to 0–100, or 100 when
            // that maximum isn't positive, then applies it to the new maximum and rounds up. For
            // example, a roll of 30 against an old maximum of 60 is 50%, and a new maximum of 90
            // gives 45. A zero roll against a positive old maximum gives 0.
            float Percent = 100.0f;
            if (olfTabEquip.mShootFluctuate.mMaxValue > 0)
            {
                Percent = (float)Attr / olfTabEquip.mShootFluctuate.mMaxValue * 100.0f;
            }
            if (Percent < 0)
            {
                Percent = 0;
            }
            if (Percent > 100)
            {
                Percent = 100;
            }
            NewAttr = Mathf.CeilToInt(Percent * NewTabEquip.mShootFluctuate.mMaxValue / 100.0f);
            newArchive.mShoot = (ushort)NewAttr;
            iAttrValue++;
        }
        if (newArchive.mMiss > 0)
        {
            Attr = newArchive.mMiss;
            float Percent = 100.0f;
            if (olfTabEquip.mMissFluctuate.mMaxValue > 0)
            {
                Percent = (float)Attr / olfTabEquip.mMissFluctuate.mMaxValue * 100.0f;
            }
            if (Percent < 0)
            {
                Percent = 0;
            }
            if (Percent > 100)
            {
                Percent = 100;
            }
            NewAttr = Mathf.CeilToInt(Percent * NewTabEquip.mMissFluctuate.mMaxValue / 100.0f);
            newArchive.mMiss = (ushort)NewAttr;
            iAttrValue++;
        }
        if (newArchive.mAttack > 0)
        {
            Attr = newArchive.mAttack;
            float Percent = 100.0f;
            if (olfTabEquip.mAttackFluctuate.mMaxValue > 0)
            {
                Percent = (float)Attr / olfTabEquip.mAttackFluctuate.mMaxValue * 100.0f;
            }
            if (Percent < 0)
            {
                Percent = 0;
            }
            if (Percent > 100)
            {
                Percent = 100;
            }
            NewAttr = Mathf.CeilToInt(Percent * NewTabEquip.mAttackFluctuate.mMaxValue / 100.0f);
            newArchive.mAttack = (ushort)NewAttr;
            iAttrValue++;
        }
        if (newArchive.mDefence > 0)
        {
            Attr = newArchive.mDefence;
            float Percent = 100.0f;
            if (olfTabEquip.mDefenceFluctuate.mMaxValue > 0)
            {
                Percent = (float)Attr / olfTabEquip.mDefenceFluctuate.mMaxValue * 100.0f;
            }
            if (Percent < 0)
            {
                Percent = 0;
            }
            if (Percent > 100)
            {
                Percent = 100;
            }
            NewAttr = Mathf.CeilToInt(Percent * NewTabEquip.mDefenceFluctuate.mMaxValue / 100.0f);
            newArchive.mDefence = (ushort)NewAttr;
            iAttrValue++;
        }
        if (newArchive.mShield > 0)
        {
            Attr = newArchive.mShield;
            float Percent = 100.0f;
            if (olfTabEquip.mShieldFluctuate.mMaxValue > 0)
            {
                Percent = (float)Attr / olfTabEquip.mShieldFluctuate.mMaxValue * 100.0f;
            }
            if (Percent < 0)
            {
                Percent = 0;
            }
            if (Percent > 100)
            {
                Percent = 100;
            }
            NewAttr = Mathf.CeilToInt(Percent * NewTabEquip.mShieldFluctuate.mMaxValue / 100.0f);
            newArchive.mShield = (ushort)NewAttr;
            iAttrValue++;
        }
        if (newArchive.mSpeed > 0)
        {
            Attr = newArchive.mSpeed;
            float Percent = 100.0f;
            if (olfTabEquip.mSpeedFluctuate.mMaxValue > 0)
            {
                Percent = (float)Attr / olfTabEquip.mSpeedFluctuate.mMaxValue * 100.0f;
            }
            if (Percent < 0)
            {
                Percent = 0;
            }
            if (Percent > 100)
            {
                Percent = 100;
            }
            NewAttr = Mathf.CeilToInt(Percent * NewTabEquip.mSpeedFluctuate.mMaxValue / 100.0f);
            newArchive.mSpeed = (ushort)NewAttr;
            iAttrValue++;
        }
        if (newArchive.mCrit > 0)
        {
            Attr = newArchive.mCrit;
            float Percent = 100.0f;
            if (olfTabEquip.mCritFluctuate.mMaxValue > 0)
            {
                Percent = (float)Attr / olfTabEquip.mCritFluctuate.mMaxValue * 100.0f;
            }
            if (Percent < 0)
            {
                Percent = 0;
            }
            if (Percent > 100)
            {
                Percent = 100;
            }
            NewAttr = Mathf.CeilToInt(Percent * NewTabEquip.mCritFluctuate.mMaxValue / 100.0f);
            newArchive.mCrit = (ushort)NewAttr;
            iAttrValue++;
        }
        if (newArchive.mCritDamage > 0)
        {
            Attr = newArchive.mCritDamage;
            float Percent = 100.0f;
            if (olfTabEquip.mCritDamageFluctuate.mMaxValue > 0)
            {
                Percent = (float)Attr / olfTabEquip.mCritDamageFluctuate.mMaxValue * 100.0f;
            }
            if (Percent < 0)
            {
                Percent = 0;
            }
            if (Percent > 100)
            {
                Percent = 100;
            }
            NewAttr = Mathf.CeilToInt(Percent * NewTabEquip.mCritDamageFluctuate.mMaxValue / 100.0f);
            newArchive.mCritDamage = (ushort)NewAttr;
            iAttrValue++;
        }
        if (newArchive.mVampire > 0)
        {
            Attr = newArchive.mVampire;
            float Percent = 100.0f;
            if (olfTabEquip.mVampireFluctuate.mMaxValue > 0)
            {
                Percent = (float)Attr / olfTabEquip.mVampireFluctuate.mMaxValue * 100.0f;
            }
            if (Percent < 0)
            {
                Percent = 0;
            }
            if (Percent > 100)
            {
                Percent = 100;
            }
            NewAttr = Mathf.CeilToInt(Percent * NewTabEquip.mVampireFluctuate.mMaxValue / 100.0f);
            newArchive.mVampire = (ushort)NewAttr;
            iAttrValue++;
        }

        // Kept so EquipObjOnClick shows the preview's tooltip.
        mNewEquip = newArchive;
        ShowEquipInfo(newArchive);
    }
}
