/*
 * One card in the troop strengthen list. Show fills the card's sprite, name, level and
 * per-attribute names and levels for a troop type from the ship, strengthen and archive data.
 * While the card is active, a strengthen event refreshes the level labels. Its buttons open the
 * tips panel or, for an opened troop, the strengthen panel. Euler lets the parent set the
 * background rotation.
 */
using UnityEngine;

public class TroopStrengthenSlot : MonoBehaviour //战车强化界面上的每一个item
{
    #region 界面上的元素
    public GameObject BackGround;   //上背景图 附带旋转效果
    public UISprite TroopsSp;   //战车的图片
    public UILabel TroopsName;  //名称
    public UILabel TroopsLv;    //战车当前等级 
    public GameObject TroopInfo;   //点击打开 战车介绍
    
    public GameObject strengthenBtn;   //强化按钮（与战车函数有关）
    public UILabel[] AttrName;//各个强化属性的名称
    public UILabel[] AttrValue;//各个强化属性对应的等级

    public TroopStrengthenLvUpUI StrengthenUpUI; //强化界面
    #endregion

    /// <summary>
    /// Set by Show and read by the click handlers and the event refresh.
    /// </summary>
    public uint mTroopType; //战车类型

    #region unity回调函数
    void Start ()
    {
        UIEventListener.Get(TroopInfo).onClick = OnClickTroopInfo;
        UIEventListener.Get(strengthenBtn).onClick = OnClickstrengthenBtn;
	}

    private void OnEnable()
    {
        // Registered on enable and removed on disable, so the handler is attached only while the
        // card is active.
        EventMgr.RegisterEvent(EventEnum.OnTroopStrengthen, OnTroopStrengthen);
    }

    private void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnTroopStrengthen, OnTroopStrengthen);
    }
    #endregion

    #region 外部函数
    public void Show(uint uTroopType)
    {
        this.mTroopType = uTroopType;

        // Troop type maps to a table ID, whose ship row supplies the sprite, name, level and
        // strengthen ID.
        uint uTroopTabId = TroopInterface.GetTabIDByTroopType(uTroopType);
        ChildShipField pShipField = Table<ChildShipField>.GetField(uTroopTabId);

        // A SpriteLoader that no PanelLoader has applied yet is reused with this troop type's sprite
        // path.
        {
            SpriteLoader pLoader = TroopsSp.GetComponent<SpriteLoader>();
            if (null == pLoader)
                pLoader = TroopsSp.gameObject.AddComponent<SpriteLoader>();
            pLoader.atlasPath = pShipField.AtlasDir;
            pLoader.spriteName = pShipField.spriteName;
        }

        //设置名称
        if (!TroopInterface.CheckTroopOpen(this.mTroopType))
        {
            TroopsLv.text = StrDicField.GetStr(STRDIC_TYPE.NoCreate);
            GameTool.SetImgGray(TroopsSp, true);
        }
        else
        {
            TroopsLv.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) +" "+ pShipField.mLv;
        }

        TroopsName.text = pShipField.mName;

        //设置强化子属性
        TroopStrengthenArchive pTroopStrengthen = TroopStrengthenMgr.GetTroopStrengthenData(uTroopType);
        TroopStrengthenField pStrengthenField = Table<TroopStrengthenField>.GetField(pShipField.mStrengthenID);
        // Names are filled in the order of the strengthen row's entries, so AttrName needs at
        // least that many labels.
        int index = 0;
        foreach (TroopStrengthenInfo strengthenInfo in pStrengthenField.mStrengthenInfo)
        {
            AttrName[index].text = GetAttrName(strengthenInfo.m_nAttrID);
            ++index;
        }

        // With no archive every value label reads "0"; otherwise the i-th level goes to the i-th
        // label.
        if (pTroopStrengthen == null)
        {
            foreach(UILabel pLabel in AttrValue)
                pLabel.text = "0";
        }
        else
        {
            for (int i = 0; i < pTroopStrengthen.m_uStrengthenLv.Length; ++i)
            {
                AttrValue[i].text = pTroopStrengthen.m_uStrengthenLv[i].ToString();

            }
        }

    }
    #endregion

    #region 内部逻辑
    private void OnClickTroopInfo(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, new object[] { 0, (int)mTroopType ,false ,-1});
    }

    private void OnClickstrengthenBtn(GameObject go)
    {
        // An unopened troop gets a tip instead of the strengthen panel.
        if (!TroopInterface.CheckTroopOpen(this.mTroopType))
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TroopNotOpen));
            return;
        }

        StrengthenUpUI.Show(mTroopType);
    }

    //强化成功刷新界面
    private void OnTroopStrengthen(EventArgEx arg)
    {
        // Ignores the event argument and rereads the archive for mTroopType.
        TroopStrengthenArchive pTroopStrengthen = TroopStrengthenMgr.GetTroopStrengthenData(mTroopType);
        if (pTroopStrengthen == null)
        {
            foreach (UILabel pLabel in AttrValue)
                pLabel.text = "0";
        }
        else
        {
            for (int i = 0; i < pTroopStrengthen.m_uStrengthenLv.Length; ++i)
            {
                AttrValue[i].text = pTroopStrengthen.m_uStrengthenLv[i].ToString();

            }
        }
    }

    #endregion

    /// <summary>
    /// 给父对象调用，让背面始终保持一个欧拉角的值
    /// </summary>
    public void Euler(float x, float y, float z)
    {
        BackGround.transform.localRotation = Quaternion.Euler(x, y, z);
    }

    private string GetAttrName(int nAttrID)
    {
        // Hit, miss, critical, crit damage, vampire and any unlisted ID give an empty name. Each
        // remaining pair shares one label; for example, attack and skill recover both give the
        // strengthenAttack text.
        switch ((BasePropertyType)nAttrID)
        {
            case BasePropertyType.ePROYERTY_HIT:
            case BasePropertyType.ePROYERTY_MISS:
            case BasePropertyType.ePROYERTY_CRITICAL:
            case BasePropertyType.ePROYERTY_CRITDAMAGE:
            case BasePropertyType.ePROYERTY_VAMPIRE:
                return string.Empty;

            case BasePropertyType.ePROYERTY_ATTACK:
            case BasePropertyType.ePROYERTY_SKILL_RECOVER:
                return StrDicField.GetStr(STRDIC_TYPE.strengthenAttack);

            case BasePropertyType.ePROYERTY_DEFENCE:
            case BasePropertyType.ePROYERTY_SKILL_VAMPIRE:
                return StrDicField.GetStr(STRDIC_TYPE.strengthenDefence);

            case BasePropertyType.ePROYERTY_MAX_HP:
            case BasePropertyType.ePROYERTY_SKILL_HARM_INCREASE:
                return StrDicField.GetStr(STRDIC_TYPE.strengthenShield);

            case BasePropertyType.ePROYERTY_SPEED:
            case BasePropertyType.ePROYERTY_SKILL_HARM_REDUCE:
                return StrDicField.GetStr(STRDIC_TYPE.strengthenSpeed);
        }

        return string.Empty;
    }
}
