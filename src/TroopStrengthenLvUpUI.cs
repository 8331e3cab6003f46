/*
 * Shows the strengthening panel for one troop type: its name, icon and level, the level of each
 * strengthen slot, and each slot's item and currency cost for its next level, with a max mark
 * replacing the costs once a slot reaches the configured cap. Pressing a slot's button checks the
 * click cooldown and the cap, asks for a token top-up when items are short, then submits a
 * currency command. The command's callback raises the slot level locally, sends the request to the
 * server and refreshes the costs. AttrLevel, costRoot, MAXLevelSp, CostItem and CostCurrency share
 * one slot index.
 */
using UnityEngine;

public class TroopStrengthenLvUpUI : MonoBehaviour
{
    public UILabel TroopName;
    public UILabel TroopLv;
    public GameObject TroopInfo;
    public UISprite TroopIcon;

    public UILabel[] AttrLevel;

    public ItemSlot[] CostItem;
    public RewardCurrency[] CostCurrency;
    /// <summary>
    /// Buttons 0 to 3 map to slots 0 to 3 in OnClickOkBtn.
    /// </summary>
    public GameObject[] OkBtn;
    public GameObject ExitBtn;
    public GameObject[] costRoot;
    public GameObject[] MAXLevelSp;//max等级的标识

    /// <summary>
    /// Troop type set by the last Show that got past the loader check, used by every click and
    /// callback.
    /// </summary>
    private uint mTroopType;
    /// <summary>
    /// Slot of the last accepted click, read again in ProcClickOk.
    /// </summary>
    private int mIndex;
    /// <summary>
    /// Server time before which a further click is rejected.
    /// </summary>
    private long mCooldownTime = 0; //点击间隔
    /// <summary>
    /// False from the moment AddPanelLoader attaches a PanelLoader until its callback fires; while
    /// false, Show only activates the object.
    /// </summary>
    private bool mIsLoadFinish = true;

    void Start()
    {
        UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;
        UIEventListener.Get(TroopInfo).onClick = OnClickTroopInfo;
        foreach (GameObject obj in OkBtn)
        {
            UIEventListener.Get(obj).onClick = OnClickOkBtn;
        }
    }

    public void Show(uint uTroopType)
    {
        gameObject.SetActive(true);
        // While the loader is pending, the content is not rebuilt and keeps what the earlier Show
        // filled in.
        if (!mIsLoadFinish)
        {
            return;
        }
        mTroopType = uTroopType;
        uint uTabID = TroopInterface.GetTabIDByTroopType(uTroopType);
        ChildShipField field = Table<ChildShipField>.GetField(uTabID);
        TroopName.text = field.mName;
        TroopLv.text = StrDicField.GetStr(STRDIC_TYPE.LVStringEx) + ":" + field.mLv.ToString();
        // A SpriteLoader that no PanelLoader has applied yet is reused with this troop type's icon.
        {
            SpriteLoader sl = TroopIcon.GetComponent<SpriteLoader>();
            if (null == sl)
                sl = TroopIcon.gameObject.AddComponent<SpriteLoader>();
            sl.atlasPath = field.AtlasDir;
            sl.spriteName = field.spriteName;            
        }
        TroopStrengthenArchive achieve = TroopStrengthenMgr.GetTroopStrengthenData(mTroopType);
        uint uMaxLv = GameConfigField.GetValue(GameConfigKeys.TroopStrengthenMaxLevel);

        // A null archive means the troop was never strengthened: every slot shows level 0 and its
        // cost.
        if (achieve == null)
        {
            for (int i = 0; i < AttrLevel.Length; ++i)
            {
                AttrLevel[i].text = "0";
                costRoot[i].SetActive(true);
                MAXLevelSp[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < achieve.m_uStrengthenLv.Length; ++i)
            {
                // At or above the cap the slot's cost root is hidden and the max mark shown; the
                // cost loops below skip slots whose root is inactive.
                if (achieve.m_uStrengthenLv[i] >= uMaxLv)
                {
                    costRoot[i].SetActive(false);
                    MAXLevelSp[i].SetActive(true);
                }
                else
                {
                    if (!costRoot[i].activeSelf)
                    {
                        costRoot[i].SetActive(true);
                    }
                    if (MAXLevelSp[i].activeSelf)
                    {
                        MAXLevelSp[i].SetActive(false);
                    }
                }
                AttrLevel[i].text = achieve.m_uStrengthenLv[i].ToString();
            }
        }        

        TroopStrengthenCostField costField = null;
        // Cost rows are keyed by the slot's next level: a slot at level 3 reads row 4, and an
        // unstrengthened one reads row 1.
        for (int i = 0; i < CostItem.Length; ++i)
        {
            // bState stays true only while the player holds fewer items than needed: 4 owned
            // against 5 needed keeps it true, 7 owned clears it.
            bool bState = true;
            if (!costRoot[i].activeSelf)
            {
                continue;
            }
            int nLv = TroopStrengthenMgr.GetTroopStrengthenLv(mTroopType, i) + 1;
            if (nLv <= 0)
                nLv = 1;    // 需求高级表中第0级读取的是1级数据
            costField = Table<TroopStrengthenCostField>.GetField(nLv);

            int nItemId = costField.GetCostItemID(mTroopType, i);
            int nItemCount = costField.GetCostItemCount(mTroopType, i);
            if (ItemOperate.GetItemNumByItemId((uint)nItemId) >= nItemCount)
            {
                bState = false;
            }
            CostItem[i].Init(nItemCount, nItemId, bState);
        }

        for (int i = 0; i < CostCurrency.Length; ++i)
        {
            if (!costRoot[i].activeSelf)
            {
                continue;
            }
            int nLv = TroopStrengthenMgr.GetTroopStrengthenLv(mTroopType, i) + 1;
            if (nLv <= 0)
                nLv = 1;    // 需求高级表中第0级读取的是1级数据
            costField = Table<TroopStrengthenCostField>.GetField(nLv);

            int nCurrencyType = costField.GetCostCurrencyType(mTroopType, i);
            int nCount = costField.GetCostCurrencyCount(mTroopType, i);
            CostCurrency[i].InitColor((uint)nCount, nCurrencyType);
        }

        // The loader is added only the first time, so mIsLoadFinish turns false once per
        // component.
        AddPanelLoader();
    }

    /// <summary>
    /// 刷新强化属性
    /// </summary>
    void FlushLvInfo()
    {
        // Repeats Show's slot and cost layout but updates the existing item and currency widgets;
        // it runs only after TroopStrengthenLvUp succeeded, which creates the archive if it was
        // missing, so achieve is set here.
        TroopStrengthenArchive achieve = TroopStrengthenMgr.GetTroopStrengthenData(mTroopType);
        uint uMaxLv = GameConfigField.GetValue(GameConfigKeys.TroopStrengthenMaxLevel);

        for (int i = 0; i < achieve.m_uStrengthenLv.Length; ++i)
        {
            if (achieve.m_uStrengthenLv[i] >= uMaxLv)
            {
                costRoot[i].SetActive(false);
                MAXLevelSp[i].SetActive(true);
            }
            else
            {
                if (!costRoot[i].activeSelf)
                {
                    costRoot[i].SetActive(true);
                }
                if (MAXLevelSp[i].activeSelf)
                {
                    MAXLevelSp[i].SetActive(false);
                }
            }
            AttrLevel[i].text = achieve.m_uStrengthenLv[i].ToString();
        }

        TroopStrengthenCostField costField = null;
        for (int i = 0; i < CostItem.Length; ++i)
        {
            bool bState = true;
            if (!costRoot[i].activeSelf)
            {
                continue;
            }
            int nLv = TroopStrengthenMgr.GetTroopStrengthenLv(mTroopType, i) + 1;
            if (nLv <= 0)
                nLv = 1;    // 需求高级表中第0级读取的是1级数据
            costField = Table<TroopStrengthenCostField>.GetField(nLv);

            int nItemId = costField.GetCostItemID(mTroopType, i);
            int nItemCount = costField.GetCostItemCount(mTroopType, i);
            if (ItemOperate.GetItemNumByItemId((uint)nItemId) >= nItemCount)
            {
                bState = false;
            }
            CostItem[i].UpDateItem(nItemId, nItemCount, bState);
        }

        for (int i = 0; i < CostCurrency.Length; ++i)
        {
            if (!costRoot[i].activeSelf)
            {
                continue;
            }
            int nLv = TroopStrengthenMgr.GetTroopStrengthenLv(mTroopType, i) + 1;
            if (nLv <= 0)
                nLv = 1;    // 需求高级表中第0级读取的是1级数据
            costField = Table<TroopStrengthenCostField>.GetField(nLv);

            int nCurrencyType = costField.GetCostCurrencyType(mTroopType, i);
            int nCount = costField.GetCostCurrencyCount(mTroopType, i);
            CostCurrency[i].UpDateCurrency((uint)nCount, nCurrencyType);
        }
    }

    void AddPanelLoader()
    {
        if (null == gameObject.GetComponent<PanelLoader>())
        {
            PanelLoader pl = gameObject.AddComponent<PanelLoader>();
            pl.onCallback = OnLoadFinish;
            mIsLoadFinish = false;
        }
    }

    void OnLoadFinish()
    {
        mIsLoadFinish = true;
    }

    void OnClickExitBtn(GameObject go)
    {
        gameObject.SetActive(false);
    }

    void OnClickTroopInfo(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, 0, (int)mTroopType, false, -1);
    }

    void OnClickOkBtn(GameObject go)
    {
        // A click at server time T moves the limit to T + 1, so clicks are accepted again once the
        // server time reaches T + 1.
        if (mCooldownTime > Player.GetCurServerTime())    // 当前服务器时间+1秒 < 上次点击的时间
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ApmHotHigt));
            return;
        }
        mCooldownTime = Player.GetCurServerTime() + 1;
        // A sender matching none of the four buttons falls back to slot 0.
        mIndex = 0;
        if (go == OkBtn[0])
        {
            mIndex = 0;
        }
        else if (go == OkBtn[1])
        {
            mIndex = 1;
        }
        else if (go == OkBtn[2])
        {
            mIndex = 2;
        }
        else if (go == OkBtn[3])
        {
            mIndex = 3;
        }
        TroopStrengthenArchive achieve = TroopStrengthenMgr.GetTroopStrengthenData(mTroopType);
        uint uMaxLv = GameConfigField.GetValue(GameConfigKeys.TroopStrengthenMaxLevel);
        // A maxed slot is rejected before any cost is checked.
        if ((achieve != null) && (achieve.m_uStrengthenLv[mIndex] >= uMaxLv))
        {            
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TroopStrengthenMax));
            return;
        }
        // When items are short, the token price of the shortfall goes into a confirmation dialog
        // that calls ProcClickOk; otherwise ProcClickOk runs at once.
        if (!TroopStrengthenMgr.CheckStrengthenItem(mTroopType, mIndex))
        {
            uint token = TroopStrengthenMgr.GetItemToToken(mTroopType, mIndex);
            string strToken = string.Format(StrDicField.GetStr(STRDIC_TYPE.StrengthenItemToToken), token);
            AgainToVerify.ShowVerifyInfo(strToken, ProcClickOk, SettingMgr.PlayFlag.Play_TroopStrengthen);
        }
        else
        {
            ProcClickOk(null);
        } 
    }

    void ProcClickOk(GameObject go)
    {
        // Closes the confirmation dialog that may have led here.
        AgainToVerify.CloseVerifyUI();

        // The cost row is read before the level changes, so it describes the level being bought.
        int nLv = TroopStrengthenMgr.GetTroopStrengthenLv(mTroopType, mIndex) + 1;
        if (nLv <= 0)
            nLv = 1;    // 需求高级表中第0级读取的是1级数据
        TroopStrengthenCostField costField = Table<TroopStrengthenCostField>.GetField(nLv);

        // 代替钻石使用部分

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_TROOP_STRENGTHEN);
        uint token = 0;
        // Tokens are charged only if items are still short at this point, recomputed from the
        // current item count.
        if (!TroopStrengthenMgr.CheckStrengthenItem(mTroopType, mIndex))
        {
            token = TroopStrengthenMgr.GetItemToToken(mTroopType, mIndex);
        }
        // The slot index travels with the command as argument 0, next to ProcCallBack as its
        // callback.
        cmd.SetArgs(ProcCallBack, mIndex, token);

        // 需要减的资源
        int costType = costField.GetCostCurrencyType(mTroopType, mIndex);
        int costCount = costField.GetCostCurrencyCount(mTroopType, mIndex);
        cmd.AddCost((CurrencyType)costType, (uint)costCount);
        if (token > 0)
        {
            cmd.AddCost(CurrencyType.TOKEN, token);
        }
        
        CurrencyExProxy.UseCurrency(cmd);
    }

    void ProcCallBack(CommonCurrencyCmd cmd)
    {
        // Reads the slot stored in the command, so the upgrade goes to the slot this command was
        // built for even if mIndex has changed since.
        int nIdx = cmd.GetArg<int>(0);
        // The local level-up comes first; the server message, refresh, event, report and tip
        // follow only when it succeeds.
        if (TroopStrengthenMgr.TroopStrengthenLvUp(mTroopType, nIdx))
        {
            // 发送数据包
            Player.SendMessage(new CGTroopStrengthen()
            {
                TroopType = mTroopType,
                StrengthenIdx = (byte)nIdx,
            });
            //刷新强化等级信息
            FlushLvInfo();
            //刷新UI
            EventMgr.FireEvent(EventEnum.OnTroopStrengthen, new object[0]);
            // 客户端统计上报
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TROOP_STRENGTHEN);

            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.StrengthenSucc));
            Player.PlayerEvent(PLAYER_EVENT.EVENT_TROOPS_ENHANCE, 40, 1, 1);
        }
    }
}
