/*
 * One level-up track row. SetUpdateLvInfo picks the track and fills the labels, icon, cost and
 * first required item from the current shop row, switching to the max-level objects when no next
 * row exists. The confirm button is rate-limited and then asks ExpShopMgr to check and perform the
 * level up.
 */
using UnityEngine;

public class TopLevelBar : MonoBehaviour {

    public UISprite PropSprite;
    public UILabel PropName;
    public UILabel LevelLabel;
    public UILabel PropDesc;
    public UILabel NeedExp;
    public UILabel NextLvProp;
    public ItemSlot NeedItem;
    public GameObject ConfirmBtn;
    public GameObject TopLvObjs;
    public GameObject NormalLvObjs;

    private long mCooldownTime = 0;


    void Start()
    {
        UIEventListener.Get(ConfirmBtn).onClick = OnConfirmBtn;
    }

    TopLevelTypeEnum mTopLvType;
    
    public void UpdateConfirmBtn()
    {

    }

    public void SetUpdateLvInfo(int iType)
    {
        mTopLvType = (TopLevelTypeEnum)iType;
        UpdateLevelInfo();
    }

    void OnConfirmBtn(GameObject go)
    {
        // Allows one press per server-time unit: a press at time T blocks further presses until
        // time T + 1.
        if (mCooldownTime > Player.GetCurServerTime())
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ApmHotHigt));
            return;
        }
        mCooldownTime = Player.GetCurServerTime() + 1u;

        // True only when nothing is missing; when items must be bought, the manager shows its own
        // dialog and this returns false.
        if (Singleton<ExpShopMgr>.Ins.CheckBuyCondition((int)mTopLvType))
        {
            Singleton<ExpShopMgr>.Ins.DoLvUp((int)mTopLvType);
            UpdateLevelInfo();
            gameObject.AddComponent<PanelLoader>();
        }
    }

    void UpdateLevelInfo()
    {
        int iType = (int)mTopLvType;
        int LvTmpl = Player.PlayerBase.mTopLv[iType];

        bool isMax = Singleton<ExpShopMgr>.Ins.IsLvMax(iType, LvTmpl);

        uint iTabID = Singleton<ExpShopMgr>.Ins.GetTabID(iType, LvTmpl);
        ExpShopField field = Table<ExpShopField>.GetField(iTabID);

        LevelLabel.text = LvTmpl.ToString();


        SpriteLoader spr = PropSprite.gameObject.AddComponent<SpriteLoader>();
        spr.atlasPath = field.mStrAtlas;
        spr.spriteName = field.mStrSpriteName;

        PropName.text = field.mPropName;
        PropDesc.text = field.mPropDesc;
        NeedExp.text = field.NeedExp.ToString();
        NextLvProp.text = field.mNextDesc;

        // Only the first required item is displayed, and the slot is flagged when the bag holds
        // fewer than needed.
        int iItemID = field.NeedItem[0];
        int iInBagCount = ItemOperate.GetItemNumByItemId((uint)iItemID);
        NeedItem.Init(field.NeedCount[0], field.NeedItem[0], iInBagCount < field.NeedCount[0]);

        if (isMax)
        {
            TopLvObjs.SetActive(true);
            NormalLvObjs.SetActive(false);
        }
        else
        {
            TopLvObjs.SetActive(false);
            NormalLvObjs.SetActive(true);
        }

    }
}
