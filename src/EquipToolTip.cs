/*
 * Builds and lays out an equipment tooltip on top of the ToolTip base. It fills in the name,
 * level, description and type, up to MaxAttrCount base attributes plus extra attributes from a
 * MagicAdd row, gem slots, a skill block and action buttons. Each section is placed by adding to a
 * running height, which finally sets the background's y scale. The static ShowToolTip and
 * ShowToolTipEx entry points store the item in the shared static Equip archive and mode flags,
 * then either refill the live instance or ask UIMgr to show the UI, in which case Start replays
 * the stored request. In package mode with comparison on, CompareEquip fills a second column for
 * the item worn in the same slot, and OnToolTip marks per-attribute gains and losses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipToolTip: ToolTip
{
    /// <summary>
    /// HideUI disables this panel and deactivates the tooltip's GameObject.
    /// </summary>
    public UIPanel    panel;
    /// <summary>
    /// Skill block of the main column; its local y is set to the running height when a skill is
    /// shown.
    /// </summary>
    public GameObject Spell;
    public GameObject CompareSpell;
    public GameObject ExitBtn;
    /// <summary>
    /// Root of the main column; it is moved back to the local origin whenever no comparison column
    /// is shown.
    /// </summary>
    public GameObject EquipTipRoot;

    // 装备属性
    public UILabel    EquipName;
    /// <summary>
    /// OnToolTip colors this level label red when the item needs a higher level than the player
    /// has. OnToolTipFormTabID writes it without a color tag.
    /// </summary>
    public UILabel    EquipUseLevel;
    public UILabel    EquipDesc;
    public UILabel    EquipType;
    /// <summary>
    /// EquipAttrName, EquipAttrValue, CompareAttrUp, CompareAttrDown, ChangeAttrValue and
    /// AttrNameBGList are parallel arrays indexed by the same row number. They must all be long
    /// enough for the base rows plus any extra rows that SetAttrExInfo appends.
    /// </summary>
    public UILabel[]  EquipAttrName;
    public UILabel[]  EquipAttrValue;
    public UISprite[] CompareAttrUp;
    public UISprite[] CompareAttrDown;
    /// <summary>
    /// Holds the difference to the worn item for each row, as an NGUI color-tagged number, or empty
    /// when there is no difference or no comparison.
    /// </summary>
    public UILabel[]  ChangeAttrValue;
    public UILabel    SkillName;
    public UILabel    SkillCD;
    public UILabel    SkillTips;

    // 宝石信息
    public GameObject GemRootObj;
    /// <summary>
    /// GemSprite[i], GemObj[i], GemLvObj[i] and GemLvText[i] all describe gem slot i, which matches
    /// Equip.mGemID[i].
    /// </summary>
    public UISprite[] GemSprite;
    /// <summary>
    /// Awake wires a click handler (open the gem UI for an empty slot) and a press handler (show
    /// the gem tip) to each slot object.
    /// </summary>
    public GameObject[] GemObj;
    public GameObject[] GemLvObj;
    public UILabel[] GemLvText;

    /// <summary>
    /// Shown only in package mode. SellButton and WearEquip are placed on the same row below the
    /// computed height.
    /// </summary>
    public GameObject SellButton;
    public GameObject WearEquip;
    public GameObject UnWearEquip;

    // 比较装备不可更改的属性
    public GameObject CompareRoot;
    /// <summary>
    /// Right-hand column filled by CompareEquip. These rows are indexed by mCompareAttrIndex and
    /// paired with CompareAttrBGList.
    /// </summary>
    public UILabel[]  CompareEquipAttrName;
    public UILabel[]  CompareEquipValue;
    public UISprite   CompareEquipIcon;
    public UILabel    CompareEquipDesc;
    public UILabel    CompareEquipName;
    public UILabel CompareEquipLevel;
    public UILabel    CompareEquipType;
    public UILabel    CompareSkillName;
    public UILabel    CompareSkillCD;
    public UILabel    CompareSkillTips;

    // 宝石信息
    public GameObject CompareGemRootObj;
    public UISprite[] CompareGemSprite;
    public GameObject[] CompareGemObj;
    public GameObject[] compareGemLvObj;
    public UILabel[] compareGemLvText;

    /// <summary>
    /// Its y scale is set to the total height of the main column at the end of OnToolTip and
    /// OnToolTipFormTabID.
    /// </summary>
    public GameObject BackGround;
    /// <summary>
    /// CompareEquip sets its y scale to the height of the comparison column.
    /// </summary>
    public GameObject CompareBackGround;
    public GameObject AlreadyWear;
    public GameObject objPotential;
    public GameObject objComparePotential;
    /// <summary>
    /// Holding one of these buttons shows BasePropInfo at LeftPoint for the main item.
    /// BasePropBtns_Cmpr does the same at RightPoint for the compared item.
    /// </summary>
    public GameObject[] BasePropBtns;
    public GameObject[] BasePropBtns_Cmpr;
    public BasePropTip BasePropInfo;
    public Transform LeftPoint;          // 详细信息左侧出现的位置
    public Transform RightPoint;         // 详细信息右侧出现的位置
    /// <summary>
    /// Shared by both columns; its position is switched between LeftPoint and RightPoint on each
    /// press.
    /// </summary>
    public EquipGemTip GemTip;           // 宝石信息
    /// <summary>
    /// Row backgrounds for the main column, one per attribute row. Each fill first hides all of
    /// them, then shows one per filled row.
    /// </summary>
    public List<GameObject> AttrNameBGList = new List<GameObject>();
    /// <summary>
    /// Row backgrounds for the comparison column, reset at the start of CompareEquip.
    /// </summary>
    public List<GameObject> CompareAttrBGList = new List<GameObject>();
    /// <summary>
    /// OnToolTip resets its y scale to 1 before any comparison is drawn, then compares it with
    /// Background to choose mSize.
    /// </summary>
    public GameObject CompareBackground;

    /// <summary>
    /// Layout values in local units, added in order to the running height. Example for a package
    /// item with 2 attribute rows, holes and no skill: 9+80=89, +2*31=151, +100 gems=251 (gem root
    /// at y -251), +10=261, +110 buttons=371 (buttons at y -381), +10=381 for the background scale.
    /// </summary>
    public float TopSpacing = 9f;
    public float IconHight = 80f;
    public float AttrHight = 31f;
    public float SpellHight = 80f;
    public float ButtonSpacing = 10f;
    public float ButtonHight = 110f;
    public float DownSpacing = 10f;
    public float PosYoffset = -3f;
    public float MagicBtnXInBag = 197f;
    public float MagicBtnX = 110f;
    public float UnWearBtnX = 197f;
    /// <summary>
    /// Added once for the whole gem block whenever the item has at least one hole, whatever the
    /// hole count.
    /// </summary>
    public float GemHight = 100f;
    public float GemSpacing = 10f;

    /// <summary>
    /// Running row count for the main column. It is reset on each fill, includes the extra rows
    /// once ShowAttrEx returns, and sets how many AttrHight steps the height grows by.
    /// </summary>
    private int mAttrIndex = 0;
    /// <summary>
    /// Row count for the comparison column, handled the same way inside CompareEquip.
    /// </summary>
    private int mCompareAttrIndex = 0;

    /// <summary>
    /// Set by CompareEquip so that OnBasePropBtnCprPress can show base properties of the compared
    /// item without looking it up again.
    /// </summary>
    private int mCompareEquipTabID = 0;
    private long mCompareEquipGUID = 0;

    /// <summary>
    /// Caps only the base attribute rows. Once the cap is reached, later base attributes are
    /// skipped in their fixed order, while extra attributes from SetAttrExInfo are appended without
    /// checking the cap.
    /// </summary>
    public int MaxAttrCount = 3;

    /// <summary>
    /// False from the moment a PanelLoader is added until it calls LoadCallBack. HideUI ignores
    /// requests while this is false.
    /// </summary>
    private bool mLoadFinish = true;
    public string GemUI_StateStr = "Home";

    /// <summary>
    /// Table ID used by tab-ID mode. Start falls back to it when Equip has no GUID, and OnDestroy
    /// and HideToolTip reset it to 0.
    /// </summary>
    private static int mEquipTabID = 0;
    /// <summary>
    /// Single static archive that backs Equip. It is never replaced: assigning Equip writes into
    /// this object through CopyTo, or clears it when the value is null.
    /// </summary>
    private static EquipArchive mEquipArchive = new EquipArchive();
    // 外部UI的快捷访问属性
    public static EquipArchive Equip
    {
        get { return mEquipArchive; }
        // A null value, such as a failed lookup in the ShowToolTip overloads, leaves Equip cleared
        // instead of null, so later mEquipGUID checks see an empty item.
        set
        {
            if (value == null)
                mEquipArchive.Clear();
            else
                value.CopyTo(mEquipArchive);
        }
    }

    /// <summary>
    /// Static, so the instance property IsPackage and the static entry points read and write the
    /// same flag.
    /// </summary>
    private static bool mIsPackage = true;
    public bool IsPackage
    {
        get { return mIsPackage; }
        set { mIsPackage = value; }
    }
    /// <summary>
    /// Only ShowToolTip(long, bool) sets this to true. When it is false, OnToolTip draws no
    /// comparison column and hides all three action buttons.
    /// </summary>
    private static bool mIsNeedCompare = true;
    /// <summary>
    /// Gates OnGemObjClick. Only ShowToolTip(long, bool) sets it to true; the tab-ID, Ex and
    /// archive overloads all set it to false.
    /// </summary>
    private static bool mIsCanEquipInlay = true;

    /// <summary>
    /// Set in Awake. Because UnityEngine.Object overloads ==, a destroyed instance also compares
    /// equal to null, and the entry points then request the UI again.
    /// </summary>
    private static EquipToolTip mInstance = null;
    #region MONO
    /// <summary>
    /// Keeps repeated ShowToolTip calls from requesting the UI again while it is still loading.
    /// OnDestroy resets it so the next call can open it anew.
    /// </summary>
    private static bool mIsInitFinish = false;
    /// <summary>
    /// Caches the instance, transform, camera, start position and background size, then wires every
    /// button and gem slot. Each array assigned in the inspector must be set, or the loops throw
    /// here.
    /// </summary>
    void Awake()
    {
        mInstance = this;
        mTrans = transform;

        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }

        mPos = mTrans.localPosition;
        mSize = Background.transform.localScale;
        UIEventListener.Get(SellButton).onClick    = SellEquipBtnClick;
        UIEventListener.Get(WearEquip).onClick     = WearEquipBtnClick;
        UIEventListener.Get(UnWearEquip).onClick   = UnWearEquipBtnClick;
        UIEventListener.Get(ExitBtn).onClick       = ExitBtnClick;
        for (int i = 0; i < BasePropBtns.Length; ++i)
        {
            UIEventListener.Get(BasePropBtns[i]).onPress = OnBasePropBtnPress;
        }
        for (int i = 0; i < BasePropBtns_Cmpr.Length; ++i)
        {
            UIEventListener.Get(BasePropBtns_Cmpr[i]).onPress = OnBasePropBtnCprPress;
        }
        for (int i = 0; i < GemObj.Length; i++)
        {
            UIEventListener.Get(GemObj[i]).onClick = OnGemObjClick;
            UIEventListener.Get(GemObj[i]).onPress = OnGemObjPress;
        }

        for (int i = 0; i < CompareGemObj.Length; i++)
        {
            UIEventListener.Get(CompareGemObj[i]).onClick = OnCompareGemObjClick;
            UIEventListener.Get(CompareGemObj[i]).onPress = OnCompareGemObjPress;
        }
    }

    /// <summary>
    /// Replays a request that a static entry point stored before this instance existed. A stored
    /// GUID is checked first, so it wins over a stored table ID.
    /// </summary>
    void Start()
    {
        if (Equip.mEquipGUID.Value > 0)
        {
            OnToolTip(mIsPackage);
        }
        else if (mEquipTabID > 0)
        {
            OnToolTipFormTabID(mEquipTabID);
        }
    }

    /// <summary>
    /// Clears the static request state so that a later open of a new instance does not replay the
    /// previous item.
    /// </summary>
    void OnDestroy()
    {
        mIsInitFinish = false;
        Equip.Clear();
        mEquipTabID = 0;
    }

    /// <summary>
    /// NGUI sends OnClick to this object's collider, so clicking the tooltip body closes it.
    /// </summary>
    void OnClick()
    {
        HideUI();
    }
    #endregion
    /// <summary>
    /// Fills the right-hand column for TempEquip with the same attribute order, cap and layout
    /// steps as OnToolTip, then scales CompareBackGround to its own height. A null argument returns
    /// at once and leaves the column as it was.
    /// </summary>
    public void CompareEquip(EquipArchive TempEquip)
    {
        if (TempEquip == null)
            return;
        // Hides every row background from the previous compared item, so only rows filled below
        // stay visible.
        foreach (GameObject item in CompareAttrBGList)
        {
            item.SetActive(false);
        }
        mCompareEquipTabID = (int)TempEquip.mEquipTabID;
        mCompareEquipGUID = TempEquip.mEquipGUID.Value;

        // The running height starts below the top spacing and the icon band.
        float fBackHeigh = TopSpacing + IconHight;
        mCompareAttrIndex = 0;
        // 获取属性全局文本
        string strAll = StrDicField.GetStr(STRDIC_TYPE.AllMember);

        EquipField TempField = Table<EquipField>.GetField(TempEquip.mEquipTabID);
        int value = 0;
        // Each shown value is the archive's own bonus plus the table base value. A row is added
        // only when the sum is positive and the cap is not reached. Example with cap 3 and
        // positive attack, defence, shield and speed: only attack, defence and shield get rows.
        value = TempEquip.mAttack + TempField.mAttack;
        if (value > 0 && mCompareAttrIndex < MaxAttrCount)
        {
            CompareEquipAttrName[mCompareAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Attack);
            CompareEquipValue[mCompareAttrIndex].text = "" + value;
            CompareAttrBGList[mCompareAttrIndex].SetActive(true);

            mCompareAttrIndex++;
        }
        value = TempEquip.mMiss + TempField.mMiss;
        if (value > 0 && mCompareAttrIndex < MaxAttrCount)
        {
            CompareEquipAttrName[mCompareAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Miss);
            // Miss is stored in tenths and shown as a percentage rounded up, so a sum of 25
            // becomes 2.5 and shows as "3%".
            int result = Mathf.CeilToInt(value / 10.0f);
            CompareEquipValue[mCompareAttrIndex].text = "" + result.ToString() + "%";
            CompareAttrBGList[mCompareAttrIndex].SetActive(true);

            mCompareAttrIndex++;
        }
        value = TempEquip.mShoot + TempField.mShoot;
        if (value > 0 && mCompareAttrIndex < MaxAttrCount)
        {
            CompareEquipAttrName[mCompareAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Hit);
            int result = Mathf.CeilToInt(value / 10.0f);
            CompareEquipValue[mCompareAttrIndex].text = "" + result.ToString() + "%";
            CompareAttrBGList[mCompareAttrIndex].SetActive(true);

            mCompareAttrIndex++;
        }
        value = TempEquip.mDefence + TempField.mDefence;
        if (value > 0 && mCompareAttrIndex < MaxAttrCount)
        {
            CompareEquipAttrName[mCompareAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Defence);
            CompareEquipValue[mCompareAttrIndex].text = "" + value.ToString();
            CompareAttrBGList[mCompareAttrIndex].SetActive(true);

            mCompareAttrIndex++;
        }
        value = TempEquip.mShield + TempField.mShield;
        if (value > 0 && mCompareAttrIndex < MaxAttrCount)
        {
            CompareEquipAttrName[mCompareAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Shield);
            CompareEquipValue[mCompareAttrIndex].text = "" + value.ToString();
            CompareAttrBGList[mCompareAttrIndex].SetActive(true);

            mCompareAttrIndex++;
        }
        value = TempEquip.mSpeed + TempField.mSpeed;
        if (value > 0 && mCompareAttrIndex < MaxAttrCount)
        {
            CompareEquipAttrName[mCompareAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Speed);
            CompareEquipValue[mCompareAttrIndex].text = "" + value.ToString();
            CompareAttrBGList[mCompareAttrIndex].SetActive(true);

            mCompareAttrIndex++;
        }
        value = TempEquip.mCrit + TempField.mCrit;
        if (value > 0 && mCompareAttrIndex < MaxAttrCount)
        {
            CompareEquipAttrName[mCompareAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Critical);
            // Crit, crit damage and vampire are shown as the raw sum followed by "%", without
            // dividing by ten.
            CompareEquipValue[mCompareAttrIndex].text = "" + value.ToString() + "%";
            CompareAttrBGList[mCompareAttrIndex].SetActive(true);

            mCompareAttrIndex++;
        }
        value = TempEquip.mCritDamage + TempField.mCritDamage;
        if (value > 0 && mCompareAttrIndex < MaxAttrCount)
        {
            CompareEquipAttrName[mCompareAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.CritDamage);
            CompareEquipValue[mCompareAttrIndex].text = "" + value.ToString() + "%";
            CompareAttrBGList[mCompareAttrIndex].SetActive(true);

            mCompareAttrIndex++;
        }
        value = TempEquip.mVampire + TempField.mVampire;
        if (value > 0 && mCompareAttrIndex < MaxAttrCount)
        {
            CompareEquipAttrName[mCompareAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Vampire);
            CompareEquipValue[mCompareAttrIndex].text = "" + value.ToString() + "%";
            CompareAttrBGList[mCompareAttrIndex].SetActive(true);

            mCompareAttrIndex++;
        }
        // Extra attributes from the MagicAdd row are appended after the base rows, and the
        // returned row count includes them.
        mCompareAttrIndex = ShowCompareAttrEx(TempEquip.mMagicAdd, mCompareAttrIndex);

        // One AttrHight for every filled row, base and extra together.
        fBackHeigh += mCompareAttrIndex * AttrHight;

        // 宝石信息
        if (TempField.mHoleNum > 0)
        {
            CompareGemRootObj.SetActive(true);
            fBackHeigh += GemHight;
            for (int i = 0; i < CompareGemObj.Length; i++)
            {
                if (i < TempField.mHoleNum)
                {
                    CompareGemObj[i].SetActive(true);
                }
                else
                {
                    CompareGemObj[i].SetActive(false);
                }
            }

            for (int i = 0; i < TempField.mHoleNum; i++)
            {
                // In this column, any non-zero gem ID counts as filled and gets its icon and
                // level. A zero ID hides the level marker.
                if (TempEquip.mGemID[i] > 0)
                {
                    ItemField ItemInfo = Table<ItemField>.GetField(TempEquip.mGemID[i]);

                    compareGemLvObj[i].SetActive(true);
                    CompareGemSprite[i].gameObject.SetActive(true);
                    // A SpriteLoader that no PanelLoader has applied yet is reused with this gem's
                    // atlas and sprite.
                    {
                        SpriteLoader loader = CompareGemSprite[i].GetComponent<SpriteLoader>();
                        if (loader == null)
                            loader = CompareGemSprite[i].gameObject.AddComponent<SpriteLoader>();
                        loader.atlasPath = ItemInfo.mItemAltasName;
                        loader.spriteName = ItemInfo.mImageName;
                    }

                    GemInfoField GemInfo = Table<GemInfoField>.GetField(TempEquip.mGemID[i]);
                    compareGemLvText[i].text = "" + GemInfo.mLevel;
                }
                else            // 没有填充宝石
                {
                    compareGemLvObj[i].SetActive(false);
                }
            }

            // The gem root is placed at the height after the gem block has been added, then
            // GemSpacing separates it from the skill block.
            Vector3 CompareGemRootPos = CompareGemRootObj.transform.localPosition;
            CompareGemRootObj.transform.localPosition = new Vector3(CompareGemRootPos.x, -fBackHeigh, CompareGemRootPos.z);
            fBackHeigh += GemSpacing;
        }
        else
        {
            CompareGemRootObj.SetActive(false);
        }

        // Skill data is read from the ship-equip archive with the same GUID. Only the tips label
        // is filled; the name and CD labels keep the text OnToolTip cleared.
        EquipArchive curEquip = ItemOperate.GetShipEquipArchiveByGUID(TempEquip.mEquipGUID.Value);
        if (curEquip != null && curEquip.mSkillID > 0)
        {
            Vector3 skillPos = CompareSpell.transform.localPosition;
            CompareSpell.transform.localPosition = new Vector3(skillPos.x, -fBackHeigh, skillPos.z);

            EquipSpellField SkillInfo = Table<EquipSpellField>.GetField(curEquip.mSkillID);
            CompareSkillTips.gameObject.SetActive(true);
            CompareSkillTips.text = SkillInfo.mStrTips;
            fBackHeigh += SpellHight;
        }
        else
        {
            CompareSkillName.gameObject.SetActive(false);
            CompareSkillCD.gameObject.SetActive(false);
            CompareSkillTips.gameObject.SetActive(false);
        }

        // The comparison column reserves the same button band as the main column and places the
        // AlreadyWear marker at the resulting height.
        fBackHeigh += ButtonHight;

        string strAtlas = string.Empty;
        string strBack = string.Empty;
        string strForeground = string.Empty;
        // ItemOperate maps the item's upgrade potential to an atlas and a background sprite, which
        // are applied to the potential badge through its SpriteLoader.
        int EquipPotential = ItemOperate.GetEquipLvUpCapable(curEquip);
        ItemOperate.GetEquipCapableAtlas(EquipPotential, out strAtlas, out strBack, out strForeground);
        {
            SpriteLoader loader = objComparePotential.GetComponent<SpriteLoader>();
            if (null == loader)
                loader = objComparePotential.AddComponent<SpriteLoader>();
            loader.atlasPath = strAtlas;
            loader.spriteName = strBack;
        }
        Vector3 pContainerPos = AlreadyWear.transform.localPosition;
        AlreadyWear.transform.localPosition = new Vector3(pContainerPos.x, -fBackHeigh, pContainerPos.z);

        fBackHeigh += DownSpacing;
        Vector3 scale = CompareBackGround.transform.localScale;
        CompareBackGround.transform.localScale = new Vector3(scale.x, fBackHeigh, scale.z);

        // Unity's implicit bool conversion skips this when no level label is assigned.
        if (CompareEquipLevel)
        {
            CompareEquipLevel.text = TempField.mUseLevel.ToString();
        }
        // The icon's atlas is cleared here, and the SpriteLoader below is given both the atlas
        // path and the sprite name.
        CompareEquipIcon.atlas = null;
        {
            SpriteLoader loader = CompareEquipIcon.gameObject.GetComponent<SpriteLoader>();
            if (null == loader)
                loader = CompareEquipIcon.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = TempField.mEquipAltasName;
            loader.spriteName = TempField.mImageName;
        }
        // The table's color prefix is put in front of the name, so the label shows the name in the
        // item's quality color.
        CompareEquipName.text = TempField.mColor + TempField.mEquipName;
        CompareEquipDesc.text = TempField.mEquipDesc;
        CompareEquipType.text = GetEquipTypeNameByPoint((EquipPoint)TempField.mEquipType);
    }

    /// <summary>
    /// Main fill path for the item held in Equip. It clears both columns, optionally draws the
    /// comparison column, then stacks attributes, gems, skill, potential badge, icon and buttons,
    /// scales the background and repositions the tooltip. Equip must hold an item whose table ID
    /// has an EquipField row, because the row is used without a null check.
    /// </summary>
    public void OnToolTip(bool bPackage)
    {
        // 清空属性显示
        foreach (var item in EquipAttrName)
        {
            item.text = string.Empty;
        }
        foreach (var item in EquipAttrValue)
        {
            item.text = string.Empty;
        }
        foreach (var item in ChangeAttrValue)
        {
            item.text = string.Empty;
        }
        foreach (var item in CompareEquipAttrName)
        {
            item.text = string.Empty;
        }
        foreach (var item in CompareEquipValue)
        {
            item.text = string.Empty;
        }
        foreach (var item in CompareAttrUp)
        {
            item.gameObject.SetActive(false);
        }
        foreach (var item in CompareAttrDown)
        {
            item.gameObject.SetActive(false);
        }
        foreach (GameObject item in AttrNameBGList)
        {
            item.SetActive(false);
        }
        foreach (UISprite item in GemSprite)
        {
            item.atlas = null;
            item.spriteName = null;
            item.gameObject.SetActive(false);
        }
        foreach (UISprite item in CompareGemSprite)
        {
            item.atlas = null;
            item.spriteName = null;
            item.gameObject.SetActive(false);
        }
        Vector3 compareBackScale = CompareBackground.transform.localScale;
        // Resetting the comparison background to y 1 means it cannot win the size test below when
        // this call draws no comparison column.
        CompareBackground.transform.localScale = new Vector3(compareBackScale.x, 1f, compareBackScale.z);

        SkillCD.text = string.Empty;
        SkillTips.text = string.Empty;
        SkillName.text = string.Empty;
        CompareSkillCD.text = string.Empty;
        CompareSkillName.text = string.Empty;
        CompareSkillTips.text = string.Empty;


        // Resetting the row index is required because every attribute block writes at mAttrIndex.
        // Assigning IsPackage also updates the static flag used by the entry points and the
        // base-property tip.
        mAttrIndex = 0;
        IsPackage = bPackage;

        float fBackHeigh = TopSpacing + IconHight;
        EquipArchive TempArchive = Equip;
        EquipField TempFieldInfo = Table<EquipField>.GetField(TempArchive.mEquipTabID);
        EquipField CompareEquipInfo = null;
        EquipArchive CompareArchive = null;

        // The worn item is found by asking UIShipEquipMain for the current item in this item's
        // slot. A GUID of 0 means that slot is empty, and the comparison column is hidden.
        if (IsPackage && mIsNeedCompare)
        {
            long lEquipGUID = UIShipEquipMain.GetCurEquip((EquipPoint)TempFieldInfo.mEquipType);
            CompareArchive = ItemOperate.GetShipEquipArchiveByGUID(lEquipGUID);
            if (lEquipGUID > 0)
            {
                CompareRoot.SetActive(true);
                CompareEquip(CompareArchive);
            }
            else
            {
                CompareRoot.SetActive(false);
            }
        }
        else
        {
            CompareRoot.SetActive(false);
            // With no comparison column, the main column goes back to the local origin.
            EquipTipRoot.transform.localPosition = Vector3.zero;
        }

        string strAll = StrDicField.GetStr(STRDIC_TYPE.AllMember);
        int value = 0;
        // Differences are computed only when both the worn archive and its table row exist.
        // Otherwise only the new item's values are shown.
        if (null != CompareArchive)
        {
            CompareEquipInfo = Table<EquipField>.GetField(CompareArchive.mEquipTabID);
        }
        value = TempArchive.mAttack + TempFieldInfo.mAttack;
        if (value > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Attack);
            EquipAttrValue[mAttrIndex].text = "" + value;
            AttrNameBGList[mAttrIndex].SetActive(true);
            CompareAttrUp[mAttrIndex].gameObject.SetActive(false);
            CompareAttrDown[mAttrIndex].gameObject.SetActive(false);
            ChangeAttrValue[mAttrIndex].text = string.Empty;
            if (null != CompareArchive && null != CompareEquipInfo)
            {
                // The difference is new minus worn, with both sides counted as archive plus table.
                // Example: 120 against 100 shows the up arrow and "20" in green, 80 against 100
                // shows the down arrow and "20" in red, and equal values show neither.
                int curAttrChangeValue = value - (CompareArchive.mAttack + CompareEquipInfo.mAttack);
                if (curAttrChangeValue < 0)
                {
                    CompareAttrDown[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[FF4C4C]" + (-curAttrChangeValue);
                }
                else if (curAttrChangeValue > 0)
                {
                    CompareAttrUp[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[00FF00]" + curAttrChangeValue;
                }
            }
            mAttrIndex++;
        }
        value = TempArchive.mMiss + TempFieldInfo.mMiss;
        if (value > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Miss);
            int result = Mathf.CeilToInt(value / 10.0f);
            EquipAttrValue[mAttrIndex].text = "" + result.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            CompareAttrUp[mAttrIndex].gameObject.SetActive(false);
            CompareAttrDown[mAttrIndex].gameObject.SetActive(false);
            ChangeAttrValue[mAttrIndex].text = string.Empty;
            if (null != CompareArchive && null != CompareEquipInfo)
            {
                // For the tenths-based stats, the difference is taken between the rounded
                // displayed values. Example: 25 against 14 gives 3 minus 2, so "1" is shown,
                // matching the two percentages the player sees.
                result = Mathf.CeilToInt(value / 10.0f) - Mathf.CeilToInt((CompareArchive.mMiss + CompareEquipInfo.mMiss) / 10.0f);
                if (result < 0)
                {
                    CompareAttrDown[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[FF4C4C]" + (-result);
                }
                else if (result > 0)
                {
                    CompareAttrUp[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[00FF00]" + (result);
                }
            }
            mAttrIndex++;
        }
        value = TempArchive.mShoot + TempFieldInfo.mShoot;
        if (value > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Hit);
            int result = Mathf.CeilToInt(value / 10.0f);
            EquipAttrValue[mAttrIndex].text = "" + result.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            CompareAttrUp[mAttrIndex].gameObject.SetActive(false);
            CompareAttrDown[mAttrIndex].gameObject.SetActive(false);
            ChangeAttrValue[mAttrIndex].text = string.Empty;
            if (null != CompareArchive && null != CompareEquipInfo)
            {
                result = Mathf.CeilToInt(value / 10.0f) - Mathf.CeilToInt((CompareArchive.mShoot + CompareEquipInfo.mShoot) / 10.0f);
                if (result < 0)
                {
                    CompareAttrDown[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[FF4C4C]" + (-result);
                }
                else if (result > 0)
                {
                    CompareAttrUp[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[00FF00]" + (result);
                }
            }
            mAttrIndex++;
        }
        value = TempArchive.mDefence + TempFieldInfo.mDefence;
        if (value > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Defence);
            EquipAttrValue[mAttrIndex].text = "" + value;
            AttrNameBGList[mAttrIndex].SetActive(true);
            CompareAttrUp[mAttrIndex].gameObject.SetActive(false);
            CompareAttrDown[mAttrIndex].gameObject.SetActive(false);
            ChangeAttrValue[mAttrIndex].text = string.Empty;
            if (null != CompareArchive && null != CompareEquipInfo)
            {
                int curAttrChangeValue = value - (CompareArchive.mDefence + CompareEquipInfo.mDefence);
                if (curAttrChangeValue < 0)
                {
                    CompareAttrDown[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[FF4C4C]" + (-curAttrChangeValue);
                }
                else if (curAttrChangeValue > 0)
                {
                    CompareAttrUp[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[00FF00]" + curAttrChangeValue;
                }
            }
            mAttrIndex++;
        }
        value = TempArchive.mShield + TempFieldInfo.mShield;
        if (value > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Shield);
            EquipAttrValue[mAttrIndex].text = "" + value;
            AttrNameBGList[mAttrIndex].SetActive(true);
            CompareAttrUp[mAttrIndex].gameObject.SetActive(false);
            CompareAttrDown[mAttrIndex].gameObject.SetActive(false);
            ChangeAttrValue[mAttrIndex].text = string.Empty;
            if (null != CompareArchive && null != CompareEquipInfo)
            {
                int curAttrChangeValue = value - (CompareArchive.mShield + CompareEquipInfo.mShield);
                if (curAttrChangeValue < 0)
                {
                    CompareAttrDown[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[FF4C4C]" + (-curAttrChangeValue);
                }
                else if (curAttrChangeValue > 0)
                {
                    CompareAttrUp[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[00FF00]" + curAttrChangeValue;
                }
            }
            mAttrIndex++;
        }
        value = TempArchive.mSpeed + TempFieldInfo.mSpeed;
        if (value > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Speed);
            EquipAttrValue[mAttrIndex].text = "" + value;
            AttrNameBGList[mAttrIndex].SetActive(true);
            CompareAttrUp[mAttrIndex].gameObject.SetActive(false);
            CompareAttrDown[mAttrIndex].gameObject.SetActive(false);
            ChangeAttrValue[mAttrIndex].text = string.Empty;
            if (null != CompareArchive && null != CompareEquipInfo)
            {
                int curAttrChangeValue = value - (CompareArchive.mSpeed + CompareEquipInfo.mSpeed);
                if (curAttrChangeValue < 0)
                {
                    CompareAttrDown[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[FF4C4C]" + (-curAttrChangeValue);
                }
                else if (curAttrChangeValue > 0)
                {
                    CompareAttrUp[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[00FF00]" + curAttrChangeValue;
                }
            }
            mAttrIndex++;
        }
        value = TempArchive.mCrit + TempFieldInfo.mCrit;
        if (value > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Critical);
            EquipAttrValue[mAttrIndex].text = "" + value.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            CompareAttrUp[mAttrIndex].gameObject.SetActive(false);
            CompareAttrDown[mAttrIndex].gameObject.SetActive(false);
            ChangeAttrValue[mAttrIndex].text = string.Empty;
            if (null != CompareArchive && null != CompareEquipInfo)
            {
                int curAttrChangeValue = value - (CompareArchive.mCrit + CompareEquipInfo.mCrit);
                if (curAttrChangeValue < 0)
                {
                    CompareAttrDown[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[FF4C4C]" + (-curAttrChangeValue);
                }
                else if (curAttrChangeValue > 0)
                {
                    CompareAttrUp[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[00FF00]" + curAttrChangeValue;
                }
            }
            mAttrIndex++;
        }
        value = TempArchive.mCritDamage + TempFieldInfo.mCritDamage;
        if (value > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.CritDamage);
            EquipAttrValue[mAttrIndex].text = "" + value.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            CompareAttrUp[mAttrIndex].gameObject.SetActive(false);
            CompareAttrDown[mAttrIndex].gameObject.SetActive(false);
            ChangeAttrValue[mAttrIndex].text = string.Empty;
            if (null != CompareArchive && null != CompareEquipInfo)
            {
                int curAttrChangeValue = value - (CompareArchive.mCritDamage + CompareEquipInfo.mCritDamage);
                if (curAttrChangeValue < 0)
                {
                    CompareAttrDown[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[FF4C4C]" + (-curAttrChangeValue);
                }
                else if (curAttrChangeValue > 0)
                {
                    CompareAttrUp[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[00FF00]" + (curAttrChangeValue);
                }

            }
            mAttrIndex++;
        }
        value = TempArchive.mVampire + TempFieldInfo.mVampire;
        if (value > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Vampire);
            EquipAttrValue[mAttrIndex].text = "" + value.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            CompareAttrUp[mAttrIndex].gameObject.SetActive(false);
            CompareAttrDown[mAttrIndex].gameObject.SetActive(false);
            ChangeAttrValue[mAttrIndex].text = string.Empty;
            if (null != CompareArchive && null != CompareEquipInfo)
            {
                int curAttrChangeValue = value - (CompareArchive.mVampire + CompareEquipInfo.mVampire);
                if (curAttrChangeValue < 0)
                {
                    CompareAttrDown[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[FF4C4C]" + (-curAttrChangeValue);
                }
                else if (curAttrChangeValue > 0)
                {
                    CompareAttrUp[mAttrIndex].gameObject.SetActive(true);
                    ChangeAttrValue[mAttrIndex].text = "[00FF00]" + curAttrChangeValue;
                }
            }
            mAttrIndex++;
        }

        // Extra attributes follow the base rows in the main column, and the row count now includes
        // them for the height.
        mAttrIndex = ShowAttrEx(TempArchive.mMagicAdd, mAttrIndex);

        fBackHeigh += mAttrIndex * AttrHight;

        // 宝石信息
        if (TempFieldInfo.mHoleNum > 0)
        {
            GemRootObj.SetActive(true);
            fBackHeigh += GemHight;
            for (int i = 0; i < GemObj.Length; i++)
            {
                if (i < TempFieldInfo.mHoleNum)
                {
                    GemObj[i].SetActive(true);
                }
                else
                {
                    GemObj[i].SetActive(false);
                }
            }

            for (int i = 0; i < TempFieldInfo.mHoleNum; i++)
            {
                // Here both 0 and uint.MaxValue mean an empty slot. The gem's level comes from
                // GemInfoField, using the same ID as the item lookup.
                if (TempArchive.mGemID[i] > 0 && TempArchive.mGemID[i] != uint.MaxValue)
                {
                    ItemField ItemInfo = Table<ItemField>.GetField(TempArchive.mGemID[i]);

                    GemSprite[i].gameObject.SetActive(true);
                    {
                        SpriteLoader loader = GemSprite[i].GetComponent<SpriteLoader>();
                        if (loader == null)
                            loader = GemSprite[i].gameObject.AddComponent<SpriteLoader>();
                        loader.atlasPath = ItemInfo.mItemAltasName;
                        loader.spriteName = ItemInfo.mImageName;
                    }

                    GemLvObj[i].SetActive(true);
                    GemInfoField GemInfo = Table<GemInfoField>.GetField(TempArchive.mGemID[i]);
                    GemLvText[i].text = "" + GemInfo.mLevel;
                }
                else            // 没有填充宝石
                {
                    GemLvObj[i].SetActive(false);
                }
            }

            Vector3 CompareGemRootPos = GemRootObj.transform.localPosition;
            GemRootObj.transform.localPosition = new Vector3(CompareGemRootPos.x, -fBackHeigh, CompareGemRootPos.z);
            fBackHeigh += GemSpacing;
        }
        else
        {
            GemRootObj.SetActive(false);
        }

        // The skill block is shown only when the archive has a skill ID. It is placed at the
        // current height and then adds SpellHight.
        if (TempArchive.mSkillID > 0)
        {
            Vector3 skillPos = Spell.transform.localPosition;
            Spell.transform.localPosition = new Vector3(skillPos.x, -fBackHeigh, skillPos.z);
            EquipSpellField SkillInfo = Table<EquipSpellField>.GetField(TempArchive.mSkillID);
            SkillTips.gameObject.SetActive(true);
            SkillTips.text = SkillInfo.mStrTips;
            fBackHeigh += SpellHight;
        }
        else
        {
            SkillName.gameObject.SetActive(false);
            SkillCD.gameObject.SetActive(false);
            SkillTips.gameObject.SetActive(false);
        }

        string strAtlas = string.Empty;
        string strBack = string.Empty;
        string strForeground = string.Empty;
        int EquipPotential = ItemOperate.GetEquipLvUpCapable(TempArchive);
        ItemOperate.GetEquipCapableAtlas(EquipPotential, out strAtlas, out strBack, out strForeground);
        {
            SpriteLoader loader = objPotential.GetComponent<SpriteLoader>();
            if (null == loader)
                loader = objPotential.AddComponent<SpriteLoader>();
            loader.atlasPath = strAtlas;
            loader.spriteName = strBack;
        }

        // Red means the item needs a higher level than the player's current level. White means the
        // player can already use it.
        if (TempFieldInfo.mUseLevel > Player.PlayerBase.muLevel)
        {
            EquipUseLevel.text = "[FF4C4C]" + TempFieldInfo.mUseLevel;
        }
        else
        {
            EquipUseLevel.text = "[FFFFFF]" + TempFieldInfo.mUseLevel;
        }

        {
            SpriteLoader loader = ItemIcon.gameObject.GetComponent<SpriteLoader>();
            if (null == loader)
                loader = ItemIcon.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = TempFieldInfo.mEquipAltasName;
            loader.spriteName = TempFieldInfo.mImageName;
        }
        EquipName.text = TempFieldInfo.mColor + TempFieldInfo.mEquipName;
        EquipDesc.text = TempFieldInfo.mEquipDesc;
        EquipType.text = GetEquipTypeNameByPoint((EquipPoint)TempFieldInfo.mEquipType);

        // The button band is added before the buttons are placed, so they sit ButtonSpacing below
        // it. In package mode, sell and wear are shown. Otherwise only unwear is shown, at the
        // fixed x UnWearBtnX.
        fBackHeigh += ButtonHight;
        if (IsPackage)
        {
            SellButton.SetActive(true);
            Vector3 pos = SellButton.transform.localPosition;
            SellButton.transform.localPosition = new Vector3(pos.x, -fBackHeigh - ButtonSpacing, pos.z);
            WearEquip.SetActive(true);
            pos = WearEquip.transform.localPosition;
            WearEquip.transform.localPosition = new Vector3(pos.x, -fBackHeigh - ButtonSpacing, pos.z);
            UnWearEquip.SetActive(false);
        }
        else
        {
            SellButton.SetActive(false);
            WearEquip.SetActive(false);
            UnWearEquip.SetActive(true);
            Vector3 pos = UnWearEquip.transform.localPosition;
            UnWearEquip.transform.localPosition = new Vector3(UnWearBtnX, -fBackHeigh - ButtonSpacing, pos.z);
        }

        fBackHeigh += DownSpacing;
        Vector3 scale = BackGround.transform.localScale;
        BackGround.transform.localScale = new Vector3(scale.x, fBackHeigh, scale.z);

        // mSize takes the taller of the comparison background and Background, so the repositioning
        // below uses the larger of the two columns.
        Vector3 tempCompareBGScale = CompareBackground.transform.localScale;
        Vector3 tempBGScale = Background.transform.localScale;
        if (tempCompareBGScale.y > tempBGScale.y)
        {
            mSize = tempCompareBGScale;
        }
        else
        {
            mSize = tempBGScale;
        }

        // When comparison is off, the buttons are hidden after layout, so the height still
        // includes the button band.
        if (!mIsNeedCompare)
        {
            SellButton.SetActive(false);
            WearEquip.SetActive(false);
            UnWearEquip.SetActive(false);
        }
        
        UpToolTipPos();

        // With the comparison column shown, the tooltip moves 280 units left unless its x is
        // already -204 or less. Example: x 0 becomes -280, while x -250 stays put.
        if (CompareRoot.activeSelf)
        {
            Vector3 pos = gameObject.transform.localPosition;
            if (pos.x > -204f)
            {
                gameObject.transform.localPosition = new Vector3(pos.x - 280f, pos.y, pos.z);
            }
        }
        // A PanelLoader is added only once per tooltip object. Until its callback runs,
        // mLoadFinish stays false and HideUI does nothing.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            PanelLoader loader = gameObject.AddComponent<PanelLoader>();
            loader.onCallback = LoadCallBack;
            mLoadFinish = false;
        }
    }

    // 显示Tip的入口方法
    public static void ShowToolTip(long uEquipGUID, bool bPackage)
    {
        mIsPackage = bPackage;
        if (mIsPackage)
        {
            Equip = ItemOperate.GetEquipArchiveByGUID(uEquipGUID);
        }
        else
        {
            Equip = ItemOperate.GetShipEquipArchiveByGUID(uEquipGUID);
        }
        mIsNeedCompare = true;
        mIsCanEquipInlay = true;

        if (null == mInstance)
        {
            if (!mIsInitFinish)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.EquipToolTipDir);
                mIsInitFinish = true;
            }
            return;
        }
        if (Equip.mEquipGUID.Value <= 0)
            return;

        mInstance.gameObject.SetActive(true);
        mInstance.OnToolTip(bPackage);
    }

    /// <summary>
    /// Table-only mode for an item with no archive. The ID is stored for Start and for the
    /// base-property tip, and an ID of 0 or less hides an existing tooltip.
    /// </summary>
    public static void ShowToolTip(int nEquipTabID)
    {
        mEquipTabID = nEquipTabID;
        mIsCanEquipInlay = false;

        if (null == mInstance)
        {
            if (!mIsInitFinish)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.EquipToolTipDir);
                mIsInitFinish = true;
            }
            return;
        }

        if (nEquipTabID <= 0)
        {
            mInstance.HideUI();
            return;
        }
        mInstance.gameObject.SetActive(true);
        mInstance.OnToolTipFormTabID(nEquipTabID);
    }

    /// <summary>
    /// Read-only variant of the GUID entry point. It stops before touching any flags if the lookup
    /// leaves Equip empty, and it turns off comparison and gem inlay, so OnToolTip hides all
    /// buttons.
    /// </summary>
    public static void ShowToolTipEx(long uEquipGUID, bool IsPackage)
    {
        if (IsPackage)
        {
            Equip = ItemOperate.GetEquipArchiveByGUID(uEquipGUID);
        }
        else
        {
            Equip = ItemOperate.GetShipEquipArchiveByGUID(uEquipGUID);
        }
        if (Equip == null || Equip.mEquipGUID.Value <= 0)
            return;
        mIsNeedCompare = false;
        mIsPackage = IsPackage;
        mIsCanEquipInlay = false;

        if (null == mInstance)
        {
            if (!mIsInitFinish)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.EquipToolTipDir);
                mIsInitFinish = true;
            }
            return;
        }

        mInstance.gameObject.SetActive(true);
        mInstance.OnToolTip(mIsPackage);
    }

    // 显示视图时显示Tip
    public static void ShowToolTip(EquipArchive pEquip)
    {
        Equip = pEquip;
        mIsNeedCompare = false;
        mIsPackage = false;
        mIsCanEquipInlay = false;

        if (null == mInstance)
        {
            if (!mIsInitFinish)
            {
                UIMgr.GetInstence().ShowUI(PathConfig.EquipToolTipDir);
                mIsInitFinish = true;
            }
            return;
        }
        mInstance.gameObject.SetActive(true);
        mInstance.OnToolTip(true);
    }

    /// <summary>
    /// Clears the stored request only when an instance exists. HideUI may still leave the tooltip
    /// visible while a PanelLoader is loading.
    /// </summary>
    public static void HideToolTip()
    {
        if (mInstance)
        {
            mInstance.HideUI();
            Equip.Clear();
            mEquipTabID = 0;
        }
    }

    // 发送穿装备的消息
    public static void SendWearEquip()
    {
        if (Equip.mEquipGUID.Value <= 0)
            return;

        long lCurSelectedShipGUID = PackageMainUI.GetCurShipGUID();
        ShipArchive TempShipArchive = Player.GetMainShip(lCurSelectedShipGUID);
        if (TempShipArchive == null)
            return;

        EquipField TempField = Table<EquipField>.GetField(Equip.mEquipTabID);

        if (Player.PlayerBase.muLevel < TempField.mUseLevel)
        {
            // Below the required level, a tip is shown and no local data changes.
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.UseEquipLevelLow).mStrContent);
            return;
        }

        /* 是否需要发送卸载旧装备协议
           1.此处不需要判断旧装备是不是存在的，理论上用户不会卸载
             一个空装备 (可以直接判断装备GUID大于0 就发协议，因为
             ItemOperate.UnWearEquip函数也会判断 是否空装备)；
         */
        long OldEquipGUID = TempShipArchive.mEquipGUID[TempField.mEquipType].Value;
        if (OldEquipGUID > 0)
        {
            ItemOperate.UnWearEquip(OldEquipGUID, lCurSelectedShipGUID);
        }

        // 更新装备数据
        if (Equip.mEquipGUID.Value > 0)
        {
            if (!ItemOperate.WearEquip(Equip.mEquipGUID.Value, lCurSelectedShipGUID))
                return;
        }

        // 发送穿装备的消息
        CSReqWearEquip WearEquipMsg = new CSReqWearEquip();
        WearEquipMsg.ShipGUID = lCurSelectedShipGUID;
        WearEquipMsg.EquipGUID = Equip.mEquipGUID.Value;
        Player.SendMessage(WearEquipMsg, Player.GameSession);
        PackageMainUI.FlushItem();
        UIShipEquipMain.FlushItem(lCurSelectedShipGUID);
        ShipOperate.UpdateMainShipSpeed();
        // Equip is cleared only after its GUID has been copied into the message, and this flag
        // marks the cached ship power for recalculation.
        Equip.Clear();
        // 更新航母战力缓存
        ShipOperate.mIsCalcEffect = true;
    }

    // 发送卖装备的消息
    public static void SendSellEquip(GameObject go)
    {
        if (Equip.mEquipGUID.Value <= 0)
            return;

        if (ItemOperate.SellEquip(Equip.mEquipGUID.Value))
        {
            CSReqSellItem TempMsg = new CSReqSellItem();
            TempMsg.OpType = 1;
            TempMsg.ItemID = Equip.mEquipGUID.Value;
            TempMsg.ItemNum = 1;
            Player.SendMessage(TempMsg, Player.GameSession);
            PackageMainUI.FlushItem();
            AgainToVerify.CloseVerifyUI();
            Equip.Clear();

            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_SELL_ITEM);

        }
    }

    // 发送卸载装备消息（非服务器数据）
    public static void SendUnWearEquip()
    {
        if (Equip.mEquipGUID.Value <= 0)
            return;

        long lCurSelectedShipGUID = PackageMainUI.GetCurShipGUID();

        if (Player.Equips.Count >= 48)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.EquipUnUseError).mStrContent);
            return;
        }

        if (ItemOperate.UnWearEquip(Equip.mEquipGUID.Value, lCurSelectedShipGUID))
        {
            CSReqUnWearEquip QiEquipMsg = new CSReqUnWearEquip();
            QiEquipMsg.ShipGUID = lCurSelectedShipGUID;
            QiEquipMsg.EquipGUID = Equip.mEquipGUID.Value;
            Player.SendMessage(QiEquipMsg, Player.GameSession);
            PackageMainUI.FlushItem();
            UIShipEquipMain.FlushItem(lCurSelectedShipGUID);
            ShipOperate.UpdateMainShipSpeed();
            Equip.Clear();
        }
    }

    // 获取装备类型的文本
    public static string GetEquipTypeNameByPoint(EquipPoint ePoint)
    {
        if (ePoint == 0)
        {
            return StrDicField.GetStr(STRDIC_TYPE.EquipTypeAttack);
        }
        else if(ePoint == EquipPoint.Skill)
        {
            return StrDicField.GetStr(STRDIC_TYPE.EquipTypeSkill);
        }
        else if (ePoint == EquipPoint.Engine)
        {
            return StrDicField.GetStr(STRDIC_TYPE.EquipTypeEngine);
        }
        else if (ePoint == EquipPoint.Shield)
        {
            return StrDicField.GetStr(STRDIC_TYPE.EquipTypeShield);
        }
        else if (ePoint == EquipPoint.Technology)
        {
            return StrDicField.GetStr(STRDIC_TYPE.EquipTypeDefence);
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Clears only rows from index 3 upward, where extra attributes may land, and touches text
    /// only. Rows below 3 and all row backgrounds are reset by the fill methods themselves.
    /// </summary>
    private void ClearAttrEx()
    {
        for (int i = 3; i < EquipAttrName.Length; ++i)
        {
            EquipAttrName[i].text = string.Empty;
            EquipAttrValue[i].text = string.Empty;
        }
    }
    private void ClearCompareAttrEx()
    {
        for (int i = 3; i < CompareEquipAttrName.Length; ++i)
        {
            CompareEquipAttrName[i].text = string.Empty;
            CompareEquipValue[i].text = string.Empty;
        }
    }
    /// <summary>
    /// Returns the row count after appending this MagicAdd row's extras to the main column.
    /// </summary>
    private int ShowAttrEx(uint aiMagicID,int nAttrIndex)
    {
        ClearAttrEx();
        int idx = SetAttrExInfo(EquipAttrName, EquipAttrValue, aiMagicID, nAttrIndex, AttrNameBGList);
        return idx;
    }
    private int ShowCompareAttrEx( uint aiMagicID, int nAttrIndex )
    {
        ClearCompareAttrEx();
        int idx = SetAttrExInfo(CompareEquipAttrName, CompareEquipValue, aiMagicID, nAttrIndex, CompareAttrBGList);
        return idx;
    }
    /// <summary>
    /// Appends one row for each positive stat in a MagicAdd row, in the fixed order hit, miss,
    /// attack, defence, max HP, speed, crit, crit damage. An ID of 0 returns the index unchanged.
    /// attrIdx advances even for skipped stats, so it always identifies the stat for the label
    /// overload. Example: 2 base rows plus miMiss 30 and miCrit 5 fill rows 2 ("3%") and 3 ("5%")
    /// and return 4.
    /// </summary>
    private int SetAttrExInfo(UILabel[] nameLabelArr,UILabel[] valueLabelArr,uint aiMagicID,int nAttrIndex,List<GameObject> Bglist )
    {
        if ( aiMagicID <= 0 )
        {
            return nAttrIndex;
        }

        MagicAddField field = Table<MagicAddField>.GetField( aiMagicID );
        int attrIdx = 0;
        if ( field.miHit > 0 )
        {
            Bglist[ nAttrIndex ].SetActive( true );
            SetAttrExInfo( nameLabelArr,valueLabelArr,nAttrIndex++, attrIdx, field.miHit );
        }
        ++attrIdx;
        if ( field.miMiss > 0 )
        {
            Bglist[ nAttrIndex ].SetActive( true );
            SetAttrExInfo( nameLabelArr,valueLabelArr,nAttrIndex++, attrIdx, field.miMiss );
        }
        ++attrIdx;
        if ( field.miAttack > 0 )
        {
            Bglist[ nAttrIndex ].SetActive( true );
            SetAttrExInfo( nameLabelArr,valueLabelArr,nAttrIndex++, attrIdx, field.miAttack );
        }
        ++attrIdx;
        if ( field.miDefence > 0 )
        {
            Bglist[ nAttrIndex ].SetActive( true );
            SetAttrExInfo( nameLabelArr,valueLabelArr,nAttrIndex++, attrIdx, field.miDefence );
        }
        ++attrIdx;
        if ( field.miMaxHp > 0 )
        {
            Bglist[ nAttrIndex ].SetActive( true );
            SetAttrExInfo( nameLabelArr,valueLabelArr,nAttrIndex++, attrIdx, field.miMaxHp );
        }
        ++attrIdx;
        if ( field.miSpeed > 0 )
        {
            Bglist[ nAttrIndex ].SetActive( true );
            SetAttrExInfo( nameLabelArr,valueLabelArr,nAttrIndex++, attrIdx, field.miSpeed );
        }
        ++attrIdx;
        if ( field.miCrit > 0 )
        {
            Bglist[ nAttrIndex ].SetActive( true );
            SetAttrExInfo( nameLabelArr,valueLabelArr,nAttrIndex++, attrIdx, field.miCrit );
        }
        ++attrIdx;
        if ( field.miCritDamage > 0 )
        {
            Bglist[ nAttrIndex ].SetActive( true );
            SetAttrExInfo( nameLabelArr,valueLabelArr,nAttrIndex++, attrIdx, field.miCritDamage );
        }
        ++attrIdx;
        if ( field.miVampire > 0 )
        {
            Bglist[ nAttrIndex ].SetActive( true );
            SetAttrExInfo( nameLabelArr,valueLabelArr,nAttrIndex++, attrIdx, field.miVampire );
        }

        return nAttrIndex;
    }
    /// <summary>
    /// Chooses the label string and unit from attrIdx and writes both labels in the NGUI color
    /// "[FFAA00]" so extras stand apart from base rows. Cases 0 and 1 divide by ten and round up
    /// into percentages.
    /// </summary>
    private void SetAttrExInfo(UILabel[] nameLabelArr, UILabel[] valueLabelArr,int idx,int attrIdx ,int nvalue)
    {
        string name = string.Empty;
        string unit = string.Empty;
        int curValue = nvalue * (1);
        STRDIC_TYPE strType = STRDIC_TYPE.CommonLimitTime;
        switch ( attrIdx )
        {
        case 0:
            curValue = Mathf.CeilToInt( curValue / 10.0f );
            strType = STRDIC_TYPE.Hit + attrIdx;
            unit = "%";
            break;
        case 1:
            curValue = Mathf.CeilToInt( curValue / 10.0f );
            strType = STRDIC_TYPE.Hit + attrIdx;
            unit = "%";
            break;
        case 2:
        case 3:
        case 4:
            // Cases 0 to 4 take the string type as STRDIC_TYPE.Hit plus attrIdx. They therefore
            // rely on the string types following Hit in the same order as the checks in
            // SetAttrExInfo.
            strType = STRDIC_TYPE.Hit + attrIdx;
            break;
        case 5:
            strType = STRDIC_TYPE.SailingSpeed;
            break;
        case 6:
            strType = STRDIC_TYPE.Critical;
            unit = "%";
            break;
        case 7:
            strType = STRDIC_TYPE.CritDamage;
            unit = "%";
            break;
        }
        name = StrDicField.GetStr(STRDIC_TYPE.AllMember) + StrDicField.GetStr(strType);
        nameLabelArr[idx].text = "[FFAA00]" + name;
        valueLabelArr[idx].text = "[FFAA00]" + curValue + unit;
    }

    #region 按钮事件
    /// <summary>
    /// Builds the sell confirmation text and opens the verification dialog, which calls
    /// SendSellEquip when confirmed. The text lists the arena point and money returns, a partial
    /// refund of upgrade costs per currency, and the gems that go back to the bag.
    /// </summary>
    void SellEquipBtnClick(GameObject go)
    {
        if (Equip.mEquipGUID.Value <= 0)
            return;

        EquipField equipFieldInfo = Table<EquipField>.GetField(Equip.mEquipTabID);
        string strSellMsg = string.Empty;
        string strResource = StrDicField.GetStr(STRDIC_TYPE.SellEquip);
        strResource = string.Format(strResource, equipFieldInfo.mColor + equipFieldInfo.mEquipName);

        if (equipFieldInfo.mArentpoint > 0)
        {
            strSellMsg = StrDicField.GetStr(STRDIC_TYPE.SellArenaEquip);
            strSellMsg = string.Format(strSellMsg, equipFieldInfo.mArentpoint);
            strResource += "[FFFFFF]，" + strSellMsg;
        }
        if (equipFieldInfo.mMoney > 0)
        {
            strSellMsg = StrDicField.GetStr(STRDIC_TYPE.EquipReturnRes1);
            strSellMsg = string.Format(strSellMsg, equipFieldInfo.mMoney);
            strResource += "[FFFFFF]，" + strSellMsg;
        }

        int[] pCost;
        // pCost must hold at least 17 entries. Index 10 is skipped, and each index is also the key
        // for the currency's name.
        ItemOperate.GetEqupLvUpCost( Equip.mEquipOldTabID,Equip.mEquipTabID,out pCost );
        for (int i = 0; i < 17; ++i)
        {
            if (10 == i) // 装备幻晶
            {
                continue;
            }
            int iCost = pCost[i];
            if ( iCost > 0 )
            {
                uint iReturn = GameConfigField.GetValue( GameConfigKeys.EquipLvUpRate );
                // The refund is the cost times the configured rate divided by 100. Example: a cost
                // of 250 at rate 40 gives 100.
                iReturn = (uint)( iCost * iReturn / 100 );
                strSellMsg = StrDicField.GetStr( STRDIC_TYPE.EquipReturnRes2 );
                string currency = Table<CurrencyField>.GetField(i).mMoneyName;
                strSellMsg = string.Format( strSellMsg, iReturn, currency );
                strResource += "[FFFFFF]，" +strSellMsg;
            }
        }

        #region 添加回收宝石
        Dictionary<uint, GemTabValue> GemDic = new Dictionary<uint, GemTabValue>();
        bool bFirst = true;
        // Duplicate gem IDs are merged with a count. Example: slots [5, 5, 7, 0] give gem 5 x2 and
        // gem 7 x1, which is two distinct entries.
        for (int i = 0; i < Equip.mGemID.Length; i++)
        {
            // 判断装备是否有宝石
            if (Equip.mGemID[i] <= 0)
                continue;

            uint gemTabID = Equip.mGemID[i];
            // 相同的宝石进行相加计算
            if (GemDic.ContainsKey(gemTabID))
            {
                GemDic[gemTabID].mCount += 1;
            }
            else
            {
                GemTabValue gemValue = new GemTabValue();
                gemValue.mGemID = gemTabID;
                gemValue.mCount = 1;
                GemDic.Add(gemTabID, gemValue);
            }
        }

        // The bag needs at least one free space (ItemOperate.GetPackageSpace(3)) for each distinct
        // gem type. Otherwise a bag-full tip is shown and the tooltip stays open with no dialog.
        if (ItemOperate.GetPackageSpace(3) < GemDic.Count)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
            return;
        }

        foreach (GemTabValue gemValue in GemDic.Values )
        {
            ItemField ItemInfo = Table<ItemField>.GetField(gemValue.mGemID);
            if (bFirst)
            {
                strResource += StrDicField.GetStr(STRDIC_TYPE.EquipSellGemReturn) + ItemInfo.mItemName + " x" + gemValue.mCount;
                bFirst = false;
            }
            else
            {
                strResource += "，" + ItemInfo.mItemName + " x" + gemValue.mCount;
            }
        }
        #endregion

        // Items whose color type is 5 or more open the dialog with Play_None; all others open it
        // with Play_SellEquip.
        if ((int)equipFieldInfo.mColorType >= 5)
        {
            AgainToVerify.ShowVerifyInfo(strResource, SendSellEquip, SettingMgr.PlayFlag.Play_None);
        }
        else
        {
            AgainToVerify.ShowVerifyInfo(strResource, SendSellEquip, SettingMgr.PlayFlag.Play_SellEquip);
        }

        HideUI();
    }

    /// <summary>
    /// The tooltip closes after the wear request whether or not the request went through.
    /// </summary>
    void WearEquipBtnClick(GameObject go)
    {
        SendWearEquip();
        HideUI();
    }

    /// <summary>
    /// Like wearing, the tooltip closes even if the unequip was refused because the item count
    /// limit was reached.
    /// </summary>
    void UnWearEquipBtnClick(GameObject go)
    {
        SendUnWearEquip();
        HideUI();
    }

    /// <summary>
    /// Shows an item from its table row alone. Values are the table's base stats without archive
    /// bonuses or extra attributes. There is no comparison column, gem slots show as empty holes,
    /// and no buttons appear. The skill is taken from the feature skill that matches the player's
    /// main ship.
    /// </summary>
    public void OnToolTipFormTabID(int nEquipTabID)
    {
        // 清空属性显示
        foreach (var item in EquipAttrName)
        {
            item.text = string.Empty;
        }
        foreach (var item in EquipAttrValue)
        {
            item.text = string.Empty;
        }
        foreach (var item in ChangeAttrValue)
        {
            item.text = string.Empty;
        }
        foreach (var item in CompareEquipAttrName)
        {
            item.text = string.Empty;
        }
        foreach (var item in CompareEquipValue)
        {
            item.text = string.Empty;
        }
        foreach (UISprite item in CompareAttrUp)
        {
            item.gameObject.SetActive(false);
        }
        foreach (UISprite item in CompareAttrDown)
        {
            item.gameObject.SetActive(false);
        }
        foreach (GameObject item in AttrNameBGList)
        {
            item.SetActive(false);
        }
        // 隐藏宝石
        foreach (var item in GemSprite)
        {
            item.atlas = null;
            item.spriteName = null;
            item.gameObject.SetActive(false);
        }

        // 先默认是背包里点击的装备
        CompareRoot.SetActive(false);

        float fBackHeigh = TopSpacing + IconHight;
        mAttrIndex = 0;
        EquipField TempFieldInfo = Table<EquipField>.GetField(nEquipTabID);
        string strAll = StrDicField.GetStr(STRDIC_TYPE.AllMember);
        if (TempFieldInfo.mAttack > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Attack);
            EquipAttrValue[mAttrIndex].text = "" + TempFieldInfo.mAttack;
            AttrNameBGList[mAttrIndex].SetActive(true);
            mAttrIndex++;
        }
        if (TempFieldInfo.mMiss > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Miss);
            int result = Mathf.CeilToInt(TempFieldInfo.mMiss / 10.0f);
            EquipAttrValue[mAttrIndex].text = "" + result.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            mAttrIndex++;
        }
        if (TempFieldInfo.mShoot > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Hit);
            int result = Mathf.CeilToInt(TempFieldInfo.mShoot / 10.0f);
            EquipAttrValue[mAttrIndex].text = "" + result.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            mAttrIndex++;
        }
        if (TempFieldInfo.mDefence > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Defence);
            EquipAttrValue[mAttrIndex].text = "" + TempFieldInfo.mDefence;
            AttrNameBGList[mAttrIndex].SetActive(true);
            mAttrIndex++;
        }
        if (TempFieldInfo.mShield > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Shield);
            EquipAttrValue[mAttrIndex].text = "" + TempFieldInfo.mShield;
            AttrNameBGList[mAttrIndex].SetActive(true);
            mAttrIndex++;
        }
        if (TempFieldInfo.mSpeed > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Speed);
            EquipAttrValue[mAttrIndex].text = "" + TempFieldInfo.mSpeed;
            AttrNameBGList[mAttrIndex].SetActive(true);
            mAttrIndex++;
        }
        if (TempFieldInfo.mCrit > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Critical);
            EquipAttrValue[mAttrIndex].text = "" + TempFieldInfo.mCrit.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            mAttrIndex++;
        }
        if (TempFieldInfo.mCritDamage > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.CritDamage);
            EquipAttrValue[mAttrIndex].text = "" + TempFieldInfo.mCritDamage.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            mAttrIndex++;
        }
        if (TempFieldInfo.mVampire > 0 && mAttrIndex < MaxAttrCount)
        {
            EquipAttrName[mAttrIndex].text = strAll + StrDicField.GetStr(STRDIC_TYPE.Vampire);
            EquipAttrValue[mAttrIndex].text = "" + TempFieldInfo.mVampire.ToString() + "%";
            AttrNameBGList[mAttrIndex].SetActive(true);
            mAttrIndex++;
        }

        fBackHeigh += mAttrIndex * AttrHight;
        if (EquipUseLevel)
        {
            EquipUseLevel.text = TempFieldInfo.mUseLevel.ToString();
        }
        {
            SpriteLoader loader = ItemIcon.GetComponent<SpriteLoader>();
            if (loader == null)
                loader = ItemIcon.gameObject.AddComponent<SpriteLoader>();
            loader.atlasPath = TempFieldInfo.mEquipAltasName;
            loader.spriteName = TempFieldInfo.mImageName;
        }

        EquipName.text = TempFieldInfo.mColor + TempFieldInfo.mEquipName;
        EquipDesc.text = TempFieldInfo.mEquipDesc;
        EquipType.text = GetEquipTypeNameByPoint((EquipPoint)TempFieldInfo.mEquipType);
        SellButton.SetActive(false);
        WearEquip.SetActive(false);
        UnWearEquip.SetActive(false);
        // 宝石信息
        if (TempFieldInfo.mHoleNum > 0)
        {
            GemRootObj.SetActive(true);
            fBackHeigh += GemHight;
            for (int i = 0; i < GemObj.Length; i++)
            {
                if (i < TempFieldInfo.mHoleNum)
                {
                    GemObj[i].SetActive(true);
                }
                else
                {
                    GemObj[i].SetActive(false);
                }
                // With no archive there are no inserted gems, so every level marker is hidden and
                // the holes appear empty.
                GemLvObj[i].SetActive(false);
            }
            Vector3 CompareGemRootPos = GemRootObj.transform.localPosition;
            GemRootObj.transform.localPosition = new Vector3(CompareGemRootPos.x, -fBackHeigh, CompareGemRootPos.z);
            fBackHeigh += GemSpacing;
        }
        else
        {
            GemRootObj.SetActive(false);
        }
        // Only equip type 1 gets a skill block here. The feature skill table is chosen by the main
        // ship ID divided by 100 (1203 gives 12), then the step skill by the full ship ID.
        if (TempFieldInfo.mEquipType == 1)
        {
            Vector3 skillPos = Spell.transform.localPosition;
            Spell.transform.localPosition = new Vector3(skillPos.x, -fBackHeigh, skillPos.z);
            int spellID = 0;
            int FeatureSkillTabID = TempFieldInfo.mFeatureSkillID;
            if (FeatureSkillTabID > 0)
            {
                FeatureSkillField FeatureSkillInfo = Table<FeatureSkillField>.GetField(FeatureSkillTabID);
                FeaturesSkillPor TempFeaturesSkill = FeatureSkillInfo.GetProSKill((uint)(Player.MainShipTabID / 100));
                if (TempFeaturesSkill != null)
                {
                    spellID = (int)TempFeaturesSkill.GetStepFeatureSkillID((uint)Player.MainShipTabID);
                }
            }
            if (spellID > 0)
            {
                SpellField SpellInfo = Table<SpellField>.GetField(spellID);
                SkillName.gameObject.SetActive(true);
                SkillCD.gameObject.SetActive(true);
                SkillTips.gameObject.SetActive(true);
                SkillName.text = SpellInfo.mSpellName;
                // The spell CD is stored in milliseconds and shown in seconds with one decimal, so
                // 2500 shows as "2.5".
                SkillCD.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SkillCD).mStrContent, (SpellInfo.cd / 1000f).ToString("f1"));
                SkillTips.text = SpellInfo.mSpellTip;
                fBackHeigh += SpellHight;
            }
        }
        else
        {
            SkillName.gameObject.SetActive(false);
            SkillCD.gameObject.SetActive(false);
            SkillTips.gameObject.SetActive(false);
        }

        // The button band is reserved even though all buttons are hidden in this mode.
        fBackHeigh += ButtonHight;
        fBackHeigh += DownSpacing;
        Vector3 scale = BackGround.transform.localScale;
        BackGround.transform.localScale = new Vector3(scale.x, fBackHeigh, scale.z);
        mSize = Background.transform.localScale;
        UpToolTipPos();

        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            PanelLoader loader = gameObject.AddComponent<PanelLoader>();
            loader.onCallback = LoadCallBack;
            mLoadFinish = false;
        }
    }

    void ExitBtnClick(GameObject go)
    {
        HideUI();
    }

    /// <summary>
    /// Opens the grade-up UI for the current item once the equip building is open. An item whose
    /// grade row has no next ID shows the max-level tip instead. The GUID and package flag are
    /// passed as the UI's arguments.
    /// </summary>
    void OnClickEquipLvUp(GameObject go)
    {
        if (!HomeData.CheckFunOPen(BuildType.BUILD_Equip))
        {
            return;
        }
        EquipGradeField field = Table<EquipGradeField>.GetField( Equip.mEquipTabID );
        if ( field.mNextEquipID <= 0 )
        {
            CommonTip.PushMsg( STRDIC_TYPE.EquipGradeLvMax );
            return;
        }
        HideUI();
        UIMgr.GetInstence().ShowUI( PathConfig.EquipGradeUI, new object[] { Equip.mEquipGUID.Value, mIsPackage });
    }

    /// <summary>
    /// Press shows the base-property tip at LeftPoint and release hides it. When Equip is empty, as
    /// in tab-ID mode, the stored mEquipTabID is used instead.
    /// </summary>
    void OnBasePropBtnPress( GameObject go, bool state )
    {
        if ( state )
        {
            BasePropInfo.transform.position = LeftPoint.transform.position;
            int tabID = (int)Equip.mEquipTabID;
            if ( tabID <= 0 && mEquipTabID > 0 )
            {
                tabID = mEquipTabID;
            }
            BasePropInfo.Show( tabID, Equip.mEquipGUID.Value, mIsPackage );
        }
        else
        {
            BasePropInfo.Hide();
        }
    }
    /// <summary>
    /// Uses the table ID and GUID that CompareEquip stored, always with the package flag false.
    /// </summary>
    void OnBasePropBtnCprPress( GameObject go, bool state )
    {
        if ( state )
        {
            BasePropInfo.transform.position = RightPoint.transform.position;
            BasePropInfo.Show( mCompareEquipTabID, mCompareEquipGUID, false );
        }
        else
        {
            BasePropInfo.Hide();
        }
    }
    #endregion

    /// <summary>
    /// Does nothing while a PanelLoader load is pending, so early close requests are dropped until
    /// LoadCallBack runs.
    /// </summary>
    void HideUI()
    {
        if ( mLoadFinish )
        {
            gameObject.SetActive( false );
            panel.enabled = false;
            mLoadFinish = true;
        }
    }

    /// <summary>
    /// Called by the PanelLoader added in the fill methods. It allows HideUI to close the tooltip
    /// again.
    /// </summary>
    void LoadCallBack()
    {
        mLoadFinish = true;
    }

    #region 宝石相关   
    /// <summary>
    /// Press finds the slot matching the pressed object. An empty slot (0 or uint.MaxValue) shows
    /// nothing; otherwise the gem tip gets the whole gem list and sprites at LeftPoint. Release
    /// hides it.
    /// </summary>
    void OnGemObjPress(GameObject go, bool state)
    {
        if (state)
        {
            if (Equip == null)
                return;
            GemTip.transform.position = LeftPoint.transform.position;
            for (int i = 0; i < GemObj.Length; i++)
            {
                if (GemObj[i] != go)
                    continue;
                uint gemTabID = Equip.mGemID[i];
                if (gemTabID == 0 || gemTabID == uint.MaxValue)
                {
                    return;
                }
            }
            GemTip.Show(Equip.mEquipTabID, Equip.mGemID, GemSprite);
        }
        else
        {
            GemTip.Hide();
        }
    }

    /// <summary>
    /// The worn item is found again from the current slot each time, rather than from the GUID
    /// CompareEquip stored. Nothing is shown when that slot is empty or the pressed gem slot is
    /// empty.
    /// </summary>
    void OnCompareGemObjPress(GameObject go, bool state)
    {
        if (state)
        {
            GemTip.transform.position = RightPoint.transform.position;
            if (Equip != null)
            {
                EquipField selectedEquipInfo = Table<EquipField>.GetField(Equip.mEquipTabID);
                long lEquipGUID = UIShipEquipMain.GetCurEquip((EquipPoint)selectedEquipInfo.mEquipType);
                EquipArchive CompareEquip = ItemOperate.GetShipEquipArchiveByGUID(lEquipGUID);
                if (CompareEquip == null || CompareEquip.mEquipGUID.Value <= 0)
                    return;
                for (int i = 0; i < CompareGemObj.Length; i++)
                {
                    if (CompareGemObj[i] != go)
                        continue;
                    uint gemTabID = CompareEquip.mGemID[i];
                    if (gemTabID == 0 || gemTabID == uint.MaxValue)
                    {
                        return;
                    }
                }

                GemTip.Show(CompareEquip.mEquipTabID, CompareEquip.mGemID, CompareGemSprite);
            }
        }
        else
        {
            GemTip.Hide();
        }
    }

    /// <summary>
    /// Opens the gem UI for this item only when an empty slot is clicked, gem inlay is allowed in
    /// this mode and the gem building is open. The tooltip is deactivated directly rather than
    /// through HideUI.
    /// </summary>
    void OnGemObjClick(GameObject go)
    {
        if (Equip.mEquipGUID.Value <= 0 || false == mIsCanEquipInlay)
        {
            return;
        }

        if (!HomeData.CheckFunOPen(BuildType.Build_Gem, true))
        {
            return;
        }
        if (Equip == null)
            return;
        for (int i = 0; i < GemObj.Length; i++)
        {
            if (GemObj[i] != go)
                continue;
            uint gemTabID = Equip.mGemID[i];
            if (gemTabID > 0 && gemTabID != uint.MaxValue)
            {
                return;
            }
        }
        GemMainUI.TargetEquipGUID = Equip.mEquipGUID.Value;
        UIMgr.GetInstence().ShowUI(PathConfig.GemMainUI);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same flow for the worn item in the comparison column. The worn item is found again from the
    /// current slot, and only empty slots open the gem UI for it.
    /// </summary>
    void OnCompareGemObjClick(GameObject go)
    {
        if (!HomeData.CheckFunOPen(BuildType.Build_Gem, true))
        {
            return;
        }

        if (Equip != null)
        {
            EquipField selectedEquipInfo = Table<EquipField>.GetField(Equip.mEquipTabID);
            long lEquipGUID = UIShipEquipMain.GetCurEquip((EquipPoint)selectedEquipInfo.mEquipType);
            EquipArchive CompareEquip = ItemOperate.GetShipEquipArchiveByGUID(lEquipGUID);
            if (CompareEquip == null || CompareEquip.mEquipGUID.Value <= 0)
                return;
            for (int i = 0; i < CompareGemObj.Length; i++)
            {
                if (CompareGemObj[i] != go)
                    continue;
                uint gemTabID = CompareEquip.mGemID[i];
                if (gemTabID > 0 && gemTabID != uint.MaxValue)
                {
                    return;
                }
            }

            GemMainUI.TargetEquipGUID = CompareEquip.mEquipGUID.Value;
            UIMgr.GetInstence().ShowUI(PathConfig.GemMainUI);
            gameObject.SetActive(false);
        }
    }
    #endregion
}
