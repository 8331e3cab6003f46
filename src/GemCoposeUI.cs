/*
 * Shows a screen that combines gems of one type into higher-level gems. Awake builds a fixed pool
 * of list rows from a template. Start reads the gem type and default row from the UI arguments,
 * and FlushGemList then fills one row per table gem of that type above level 1. Selecting a row
 * calls FlushGem, which lays out the material icons and the cost. The compose buttons set
 * mComposeCount and call StatCompose to spend currency; its callback OnExChangeOk composes the
 * gems and refreshes the view through FlushListEx and FlushGemEx. While a PanelLoader added here
 * is pending, mIsLoadFinish is false and clicks and refreshes are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class GemCoposeUI : MonoBehaviour
{
    public GameObject template;
    public GameObject root;
    public GameObject composeBtn;
    public GameObject volumeComposeBtn;
    public GameObject ExitBtn;
    public ItemSlot[] mGemObj;
    public ItemSlot ComposeGem;
    public RewardCurrency costMoney;
    public UILabel CurGemCount;
    public UILabel HaveGemCountTitle;
    public UILabel CurCommonGemCount;
    public UILabel CommonGemTitle;
    public UILabel MoneyLabel;
    public UILabel OreLabel;
    public UILabel SenOreLable;
    public UILabel TokenLable;
    public GameObject Effect;
    public UIScrollBar scrollbar;

    /// <summary>
    /// ID of the gem shown in the compose slot. FlushGem sets it; FlushGemEx, StatCompose,
    /// OnExChangeOk and both compose buttons read it.
    /// </summary>
    int mComposeGemID;
    int mGemType;
    /// <summary>
    /// Number of gems in the pending compose request: 1 for the single button, nSmallEnough for the
    /// batch button. It multiplies the cost in StatCompose and is sent to the server as a ushort.
    /// </summary>
    int mComposeCount;
    int mDefaultSelect;		//默认选择栏
    GemSlot mLastSelectObj;		//上一个选择框对象
    public int spacing = 100;
    public int padding = 10;
    /// <summary>
    /// Size of the row pool, which is created once in Awake. FlushList and FlushListEx fill rows by
    /// index, so the number of matching table gems must stay within this count.
    /// </summary>
    public int MaxObjCount = 10;
    List<GameObject> mObjList = new List<GameObject>();
    /// <summary>
    /// False from the moment a PanelLoader is added until its callback runs OnFinishCallBack.
    /// FlushGem, FlushGemEx and both compose buttons return early while it is false.
    /// </summary>
    bool mIsLoadFinish = true;

    void Awake()
	{
		// The rows are created once here; every later flush only hides, shows and moves them.
		for (int i = 0; i < MaxObjCount; i++)
		{
			GameObject go = NGUITools.AddChild(root, template);
			mObjList.Add(go);
		}
	}

    void Start()
    {
        UIEventListener.Get(composeBtn).onClick = OnComposeBtnClick;
        UIEventListener.Get(volumeComposeBtn).onClick = OnvolumeComposeBtnClick;
        UIEventListener.Get(ExitBtn).onClick = OnExitBtnClick;
        // UI argument 0 is the gem type, and argument 1 is the index of the row to select when no
        // row is already selected.
        mGemType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.GemComposeUI, 0);
        mDefaultSelect = UIMgr.GetInstence().GetUIArg<int>(PathConfig.GemComposeUI, 1);
        // Fills the currency labels at once, because the event handler only runs on later changes.
        OnCurrencyChange(null);
        this.FlushGemList(mGemType);
        Effect.SetActive(false);
    }

    void OnEnable()
    {
        EventMgr.RegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCurrencyChange, OnCurrencyChange);
    }

    /// <summary>
    /// Rebuilds the whole screen for a gem type. It hides every row, zeroes the material slots,
    /// counts and cost, refills and restacks the rows, and clicks the default row when FlushList
    /// reports no selection.
    /// </summary>
    public void FlushGemList(int nGemType)
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        root.GetComponent<UIDraggablePanel>().ResetPosition();

        foreach (GameObject go in mObjList)
        {
            go.SetActive(false);
        }
        foreach (ItemSlot gslot in mGemObj)
        {
            gslot.Clear();
        }
        CurGemCount.text = "0";
        CurCommonGemCount.text = "0";
        costMoney.CurrencyText.text = "0";
        ComposeGem.Clear();
        if (Effect.activeSelf)
        {
            Effect.SetActive(false);
        }
        // True means a row already showed as selected, and FlushList has pointed mLastSelectObj at
        // it, so the default selection is skipped.
        bool bRet = FlushList(nGemType);
        ResetPostion();
        if (!bRet)
        {
            // mDefaultSelect indexes the pool directly, so it must be below MaxObjCount. The row's
            // own click handling runs as if the user had tapped it.
            mObjList[mDefaultSelect].GetComponent<GemSlot>().OnClick();
            mLastSelectObj = mObjList[mDefaultSelect].GetComponent<GemSlot>();
            // The scroll fraction is the index over the pool size, which counts hidden rows too.
            // For example, row 3 of 10 scrolls to 0.3.
            float y = (float)mDefaultSelect / (float)mObjList.Count;
            root.GetComponent<UIDraggablePanel>().Scroll(y);
        }
        // A loader is added only when none is present, and input stays blocked until its callback
        // fires.
        if (null == this.gameObject.GetComponent<PanelLoader>())
        {
            PanelLoader loader = this.gameObject.AddComponent<PanelLoader>();
            loader.onCallback = OnFinishCallBack;
            mIsLoadFinish = false;
        }
    }

    /// <summary>
    /// Walks the gem table in order and fills pool rows for gems of the given type with level above
    /// 1. Each row keeps its own selection flag, and the method returns whether any row was
    /// selected. It also stores the type in mGemType for later refreshes.
    /// </summary>
    bool FlushList(int nGemType)
    {
        int nIndex = 0;
        mGemType = nGemType;
        bool IsSelect = false;
        foreach (GemInfoField ginfo in Table<GemInfoField>.GetElemAt())
        {
            if (ginfo.mGemType == nGemType && ginfo.mLevel > 1)
            {
                if (!mObjList[nIndex].activeSelf)
                {
                    mObjList[nIndex].SetActive(true);
                }

                GemSlot ss = mObjList[nIndex].GetComponent<GemSlot>();
                if (ss.IsSelect)
                {
                    ss.Show(ginfo.mID, true);
                    mLastSelectObj = ss;
                    IsSelect = true;
                }
                else
                {
                    ss.Show(ginfo.mID, false);
                }

                nIndex++;
            }
        }
        return IsSelect;
    }

    /// <summary>
    /// Shows the recipe of nGemID, selected through row go. It returns false with nothing changed
    /// while loading. It also returns false, with the material slots already cleared, when the gem
    /// has no compose record.
    /// </summary>
    public bool FlushGem(int nGemID, GemSlot go)
    {
        if (!mIsLoadFinish)
        {
            return false;
        }
        if (Effect.activeSelf)
        {
            Effect.SetActive(false);
        }
        foreach (ItemSlot gslot in mGemObj)
        {
            gslot.Clear();
        }

        mComposeGemID = nGemID;
        GemComposeField cpfield = Table<GemComposeField>.GetField(nGemID);
        if (cpfield == null)
        {
            return false;
        }

        // The previous row is deselected only when it is a different row, so clicking the same row
        // again keeps it highlighted.
        if (null != mLastSelectObj && mLastSelectObj != go)
        {
            mLastSelectObj.CancleSelect();
        }
        mLastSelectObj = go;
        ComposeGem.ShowGem(nGemID, ItemSlot.ItemShowType.Type_Item);

        int nNeedGemID = cpfield.mNeedGemID;
        int nNeedGemCount = ItemOperate.GetItemNumByItemId((uint)nNeedGemID);
        // The slots are filled first with owned copies of the needed gem, then with the common
        // material up to the smaller of the owned count and mCommonGemNum, stopping when the slots
        // run out. For example, with 5 slots, 3 needed gems owned, 4 common required and 10 owned,
        // slots 0 to 2 show the gem and slots 3 to 4 show the material.
        int nMaxShowCount = mGemObj.Length;

        int nUseCount = 0;
        for (int i = 0; i < nNeedGemCount && nUseCount < nMaxShowCount; nUseCount++, i++)
        {
            mGemObj[nUseCount].GetComponent<ItemSlot>().ShowGem(nNeedGemID, ItemSlot.ItemShowType.Type_Item);
        }

        int nComponmentID = cpfield.mCommonGemID;
        int nCommonGemCount = ItemOperate.GetItemNumByItemId((uint)nComponmentID);
        for (int i = 0; i < nCommonGemCount && i < cpfield.mCommonGemNum; i++)
        {
            if (nUseCount >= nMaxShowCount)
            {
                break;
            }
            mGemObj[nUseCount].GetComponent<ItemSlot>().ShowGem(nComponmentID, ItemSlot.ItemShowType.Type_Item);
            nUseCount++;
        }

        costMoney.InitColor((uint)cpfield.mCurrencyNum, cpfield.mCurrencyID);

        ItemField itemInfo = Table<ItemField>.GetField(nNeedGemID);
        CurGemCount.text = "" + nNeedGemCount;
        CurCommonGemCount.text = "" + nCommonGemCount;
        // Both titles use the same format string, filled with the name of the needed gem and then
        // the common material.
        HaveGemCountTitle.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.HaveLevelGemCount), itemInfo.mItemName);
        itemInfo = Table<ItemField>.GetField(cpfield.mCommonGemID);
        CommonGemTitle.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.HaveLevelGemCount), itemInfo.mItemName);			//公共材料名称
        if (null == this.gameObject.GetComponent<PanelLoader>())
        {
            PanelLoader loader = this.gameObject.AddComponent<PanelLoader>();
            loader.onCallback = OnFinishCallBack;
            mIsLoadFinish = false;
        }
        return true;
    }

    /// <summary>
    /// Refreshes the current recipe after a compose without rebuilding it. It updates the cost and
    /// counts, then clears every slot from the end down to the remaining needed-gem count. For
    /// example, with 5 slots and 2 gems left, it clears slots 4, 3 and 2, including any
    /// common-material icons in them.
    /// </summary>
    public void FlushGemEx()
    {
        if (!mIsLoadFinish)
        {
            return;
        }
        if (Effect.activeSelf)
        {
            Effect.SetActive(false);
        }
        GemComposeField cpfield = Table<GemComposeField>.GetField(mComposeGemID);
        if (cpfield == null)
        {
            return;
        }

        costMoney.UpDateCurrency((uint)cpfield.mCurrencyNum, cpfield.mCurrencyID);

        int nNeedGemID = cpfield.mNeedGemID;
        int nNeedGemCount = ItemOperate.GetItemNumByItemId((uint)nNeedGemID);
        int nCommonGemCount = ItemOperate.GetItemNumByItemId((uint)cpfield.mCommonGemID);
        CurGemCount.text = "" + nNeedGemCount;
        CurCommonGemCount.text = "" + nCommonGemCount;

        int nMaxShowCount = mGemObj.Length;
        if (nNeedGemCount >= nMaxShowCount)
        {
            return;//材料数量大于显示数量，无需操作
        }

        for (int i = nMaxShowCount - 1; i >= nNeedGemCount; i--)
        {
            mGemObj[i].Clear();
        }
    }

    /// <summary>
    /// Uses the same filter and table order as FlushList, so indexes map to the same rows. It only
    /// updates each row's flag and leaves the selection alone.
    /// </summary>
    void FlushListEx(int nGemType)
    {
        int nIndex = 0;
        foreach (GemInfoField ginfo in Table<GemInfoField>.GetElemAt())
        {
            if (ginfo.mGemType == nGemType && ginfo.mLevel > 1)
            {
                if (!mObjList[nIndex].activeSelf)
                {
                    mObjList[nIndex].SetActive(true);
                }

                GemSlot ss = mObjList[nIndex].GetComponent<GemSlot>();
                ss.UpDateFlag();
                nIndex++;
            }
        }
    }

    /// <summary>
    /// Requests the gem-compose currency spend at the per-compose price times mComposeCount. For
    /// example, 500 × 3 sends a cost of 1500. OnExChangeOk runs as the callback.
    /// </summary>
    void StatCompose()
    {
        GemComposeField cpfield = Table<GemComposeField>.GetField(mComposeGemID);

        CommonCurrencyCmd cmd = new CommonCurrencyCmd();
        cmd.SetType(CurrencyLogicType.CULOGIC_GEM_COMPOSE);
        cmd.SetArgs(OnExChangeOk, null);
        cmd.AddCost((CurrencyType)cpfield.mCurrencyID, (uint)(cpfield.mCurrencyNum * mComposeCount));
        CurrencyExProxy.UseCurrency(cmd);
    }

    void OnComposeBtnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }

        // A compose needs at least one free space reported by GetPackageSpace(3).
        if (ItemOperate.GetPackageSpace(3) <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
            return;
        }

        int nSmallEnough = 0;//取最小的材料数量
        int nNeedEnough = 0;//需要材料才数
        int nNeedInTurn = 0;
        // Only nSmallEnough is used here; a value of 0 or less means not even one compose is
        // possible.
        ItemOperate.GetComposeCount(mComposeGemID, out nSmallEnough, out nNeedEnough, out nNeedInTurn);

        if (nSmallEnough <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ComposeGemError));
            return;
        }

        mComposeCount = 1;
        StatCompose();
    }

    /// <summary>
    /// Runs after the currency step. If ItemOperate.GemCompose succeeds locally, it sends
    /// CGGemCompose, refreshes the list rows, the recipe panel and the package window if open,
    /// raises the player event, and shows the effect.
    /// </summary>
    public void OnExChangeOk(CommonCurrencyCmd cmd)
    {
        if (ItemOperate.GemCompose(mComposeGemID, mComposeCount))
        {
            CGGemCompose msg = new CGGemCompose();
            msg.GemID = (uint)mComposeGemID;
            msg.Count = (ushort)mComposeCount;
            Player.SendMessage(msg);

            FlushListEx(mGemType);
            FlushGemEx();
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_GEM_COMPOSE);

            GameObject packageObj = UIMgr.GetInstence().GetUIObject(PathConfig.PackageUIDir);
            if (null != packageObj)
            {
                PackageMainUI packageUI = packageObj.GetComponent<PackageMainUI>();
                packageUI.Flush();
            }
            Player.PlayerEvent(PLAYER_EVENT.EVENT_GEMCOMPOSE, 39, 1, 1);
            // The effect is turned on last because FlushGemEx hides it; the next flush hides it
            // again.
            Effect.SetActive(true);
        }
    }

    void OnvolumeComposeBtnClick(GameObject go)
    {
        if (!mIsLoadFinish)
        {
            return;
        }

        if (ItemOperate.GetPackageSpace(3) <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
            return;
        }
        int nSmallEnough = 0;//取最小的材料数量
        int nNeedEnough = 0;//需要材料才数
        int nNeedInTurn = 0;
        ItemOperate.GetComposeCount(mComposeGemID, out nSmallEnough, out nNeedEnough, out nNeedInTurn);

        if (nSmallEnough <= 0)//材料不足
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ComposeGemError));
            return;
        }

        // A batch compose uses the largest count the materials allow, as reported by
        // GetComposeCount.
        mComposeCount = nSmallEnough;

        StatCompose();

    }

    void OnExitBtnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.GemComposeUI);

        // Refreshes the main gem window's type slots so their counts reflect any composes made
        // here.
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.GemMainUI);
        if (null != obj)
        {
            obj.GetComponent<GemMainUI>().FlushListShow();
        }
    }

    void OnFinishCallBack()
    {
        mIsLoadFinish = true;
    }

    /// <summary>
    /// Reads the four balances straight from Player.PlayerBase; the event argument is not used, so
    /// Start can pass null.
    /// </summary>
    void OnCurrencyChange(EventArgEx arg)
    {
        MoneyLabel.text = Player.PlayerBase.muMoney.ToString();
        OreLabel.text = Player.PlayerBase.muOre.ToString();
        SenOreLable.text = Player.PlayerBase.muSeniorOre.ToString();
        TokenLable.text = Player.PlayerBase.muToken.ToString();
    }

    /// <summary>
    /// Stacks the active rows downward: y = -padding - n * spacing for the nth active row. With 10
    /// and 100, the third active row sits at -210. Hidden rows are skipped, and each row keeps its
    /// z.
    /// </summary>
    public void ResetPostion()
    {
        int activeCnt = 0;
        foreach (GameObject go in mObjList)
        {
            if (go.activeSelf)
            {
                Transform t = go.transform;
                t.localPosition = new Vector3(0, -padding - ((float)activeCnt) * spacing, t.localPosition.z);
                activeCnt++;
            }
        }
    }	
}
