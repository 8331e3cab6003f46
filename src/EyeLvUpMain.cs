/*
 * Runs the level-up popup for one battle eye of one commander. Show takes the clicked EyeUI object
 * and the commander GUID, copies the eye sprite and calls FlushEye. FlushEye looks up the
 * next-level row and the attribute cap, and hides the popup when no further level exists or the
 * cap is reached. A level-up click pays the row's currency cost through a CommonCurrencyCmd, whose
 * callback applies the level locally, informs the server and refreshes this popup and the main UI.
 */
using UnityEngine;

public class EyeLvUpMain : MonoBehaviour
{
    public float EyeOptime = 0.5f;
    public UILabel CurAttr;
    public UILabel NextAttr;
    public UISprite EyeSprite;
    public UISprite EyeNext;
    public ItemSlot Item;
    public GameObject LevelUpBtn;
    public CommanderMainUI MainUI;
    public GameObject MoneyObj;

    bool mIsLoadFinish = true;
    private EyeUI mEyeObj;
    private long mCommanderGUID;
    private EyeLvUpField mEyeLvUpTab;
    /// <summary>
    /// This holds the Time.time of the last level-up click, used for the EyeOptime throttle.
    /// </summary>
    public float LastOpTime;
	
    void Start ()
    {
        UIEventListener.Get(LevelUpBtn).onClick = OnClickLevelUpBtn;
    }

    void OnEnable()
    {
        ItemOperate.Additem += OnAddItem;
    }

    void OnDisable()
    {
        ItemOperate.Additem -= OnAddItem;
    }

    public void Show(GameObject go,long uGUID)
    {
        // Show must run before FlushEye or the click handlers, since they read mEyeObj and
        // mCommanderGUID.
        mEyeObj = go.GetComponent<EyeUI>();
        mCommanderGUID = uGUID;

        EyeSprite.atlas = mEyeObj.EyeSprite.atlas;
        EyeSprite.spriteName = mEyeObj.EyeSprite.spriteName;

        EyeNext.atlas = mEyeObj.EyeSprite.atlas;
        EyeNext.spriteName = mEyeObj.EyeSprite.spriteName;

        FlushEye();

        gameObject.AddComponent<PanelLoader>().onCallback = LoadFinishCallBack;
        mIsLoadFinish = false;
    }

    void FlushEye() {
        CommanderArchive Cmd = CommanderOpeater.GetCommanderByGUID(mCommanderGUID);
        AttrValue value = Cmd.GetBattleEyeAttr(mEyeObj.EyeID);

        mEyeLvUpTab = EyeLvUpField.GetEyeLvUpField(value.mAttrID, value.mValue);
        if (mEyeLvUpTab == null || mEyeLvUpTab.mNextLv <= 0) {
            gameObject.SetActive(false);
            return;
        }

        CommanderField Field = Table<CommanderField>.GetField(Cmd.muCommanderType);
        // The table key is the eye group times 100 plus EyeID plus 1; group 3 with EyeID 0 gives
        // 301.
        int key = Field.mEyeGroupID * 100+ mEyeObj.EyeID+1;
        BattleEyeAttrField BattleField = Table<BattleEyeAttrField>.GetField(key);
        EyeAttr eyeAttr = null;
        foreach (EyeAttr attr in BattleField.mEyeAttr) {
            if (attr.mAttrID == value.mAttrID) {
                eyeAttr = attr;
                break;
            }
        }

        int iMax60 = 0;
        // Players at or above the configured level use the mMax60 cap, and others use mMax. An
        // attribute with no matching entry gets a cap of 0 and the popup hides.
        uint extlv = GameConfigField.GetValue(GameConfigKeys.EyeExtOpenLevel);
        if (eyeAttr == null)
        {
            iMax60 = 0;
        }
        else if (Player.PlayerBase.muLevel >= extlv)
        {
            iMax60 = eyeAttr.mMax60;
        } else
        {
            iMax60 = eyeAttr.mMax;
        }
        if (eyeAttr == null || value.mValue >=iMax60) {
            gameObject.SetActive(false);
            return;
        }

        CurAttr.color = PlayerInterface.GetAttrColorByID((BasePropertyType)value.mAttrID);
        NextAttr.color = PlayerInterface.GetAttrColorByID((BasePropertyType)value.mAttrID);
        if (value.mAttrID < 100)
        {
            if (value.mAttrID == 5 || value.mAttrID == 6)
            {
                // For these two attribute IDs the value is divided by 10 with integer division and
                // shown with a percent sign, so 125 shows as 12%.
                CurAttr.text = PlayerInterface.GetAttrNameByID((BasePropertyType)value.mAttrID) + ":" + (value.mValue / 10).ToString()+"%";
                NextAttr.text = PlayerInterface.GetAttrNameByID((BasePropertyType)mEyeLvUpTab.mAttrID) + ":" + (mEyeLvUpTab.mNextLv/10).ToString()+"%";
            }else if (value.mAttrID == 9 || value.mAttrID == 13 || value.mAttrID == 15)
            {
                CurAttr.text = PlayerInterface.GetAttrNameByID((BasePropertyType)value.mAttrID) + ":" + value.mValue.ToString() + "%";
                NextAttr.text = PlayerInterface.GetAttrNameByID((BasePropertyType)mEyeLvUpTab.mAttrID) + ":" + mEyeLvUpTab.mNextLv.ToString() + "%";
            }
            else
            {
                CurAttr.text = PlayerInterface.GetAttrNameByID((BasePropertyType)value.mAttrID)+":" + value.mValue.ToString();
                NextAttr.text = PlayerInterface.GetAttrNameByID((BasePropertyType)mEyeLvUpTab.mAttrID) + ":" + mEyeLvUpTab.mNextLv.ToString();
            }
        }
        else
        {
            // Attribute IDs of 100 and above always show with a percent sign and no scaling.
            CurAttr.text = PlayerInterface.GetAttrNameByID((BasePropertyType)value.mAttrID) + ":" + value.mValue.ToString() + "%";
            NextAttr.text = PlayerInterface.GetAttrNameByID((BasePropertyType)mEyeLvUpTab.mAttrID) + ":" + mEyeLvUpTab.mNextLv.ToString() + "%";
        }

        // The item slot is marked as lacking when the owned count is under the row's required
        // count.
        bool LackItem = ItemOperate.GetItemNumByItemId((uint)mEyeLvUpTab.mItemID) < mEyeLvUpTab.mItemNum;
        Item.ShowItem(mEyeLvUpTab.mItemID, mEyeLvUpTab.mItemNum, LackItem, ItemSlot.ItemShowType.Type_CMDShop);
        MoneyObj.GetComponent<RewardCurrency>().InitColor((uint)mEyeLvUpTab.mCostMoney, mEyeLvUpTab.mMoneyID);
        
    }

    void OnClickLevelUpBtn(GameObject go) {
        // LastOpTime is updated before the load check, so a click rejected by that check still
        // starts a new throttle window.
        if ((Time.time - LastOpTime) < EyeOptime) return;
        LastOpTime = Time.time;
        if (!MainUI.IsLoadFinish) return;
        // Only the item count is checked here; the currency cost is passed on to CurrencyExProxy.
        if (ItemOperate.GetItemNumByItemId((uint)mEyeLvUpTab.mItemID) < mEyeLvUpTab.mItemNum) {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EyeLvUpItemError));
            return;
        }

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_EYELVUP);
        cmd.SetArgs(OnEyeLvUp, null);
        cmd.AddCost((CurrencyType)mEyeLvUpTab.mMoneyID, (uint)mEyeLvUpTab.mCostMoney);
        CurrencyExProxy.UseCurrency(cmd);
    }

    void OnEyeLvUp(CommonCurrencyCmd cmd) {
        // The server message, effect recalculation and refreshes happen only if the local level-up
        // returns true. FlushEye may then hide the popup if the new level is the last one.
        if (CommanderOpeater.EyeLevelUp(mCommanderGUID, mEyeObj.EyeID))
        {
            Player.SendMessage(new CSCommanderPlay() { OpType = 3, GUID = mCommanderGUID, Param = (byte)mEyeObj.EyeID });
            ShipOperate.mIsCalcEffect = true;
            FlushEye();
            MainUI.FlushBattleEye(mCommanderGUID);
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.EyeLvUPSucces));        
        }
    }

    void OnClick() {
        // A click on the popup closes it, but only once both this panel and the main UI have
        // finished loading.
        if (!mIsLoadFinish || !MainUI.IsLoadFinish) return;
        gameObject.SetActive(false);
    }

    void OnAddItem(uint uItemID)
    {
        // Only a change to the required item redraws the slot. The PanelLoader is re-armed, which
        // blocks closing until it reports back.
        if (mEyeLvUpTab.mItemID == uItemID)
        {
            bool LackItem = ItemOperate.GetItemNumByItemId((uint)mEyeLvUpTab.mItemID) < mEyeLvUpTab.mItemNum;
            Item.ShowItem(mEyeLvUpTab.mItemID, mEyeLvUpTab.mItemNum, LackItem, ItemSlot.ItemShowType.Type_CMDShop);

            gameObject.AddComponent<PanelLoader>().onCallback = LoadFinishCallBack;
            mIsLoadFinish = false;
        }
    }

    void LoadFinishCallBack()
    {
        mIsLoadFinish = true;
    }
	
}
