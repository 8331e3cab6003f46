/*
 * A growth-fund page that shows the token price, a buy button and one child row per
 * GrowUpFundField table row, then scrolls to the first claimable row. OnEnable wires the buttons,
 * subscribes to OnBuyGrowUpFund and builds the rows; OnDisable undoes each of these, so
 * re-enabling does not duplicate rows or handlers. Buying goes out as a currency command. The
 * OnBuyGrowUpFund event then marks the fund bought, notifies the server and refreshes every row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WonderfulAwardUI_GrowUpFund : MonoBehaviour
{
    public UILabel mTipsLabel;
    public UILabel mNeedTokenLa;

    public GameObject mRechargeBtn;
    public GameObject mBuyBtn;
    public UISprite mBuyBtnSprite;
    public Transform mParentObj;
    public GameObject mChildUI;
    public UIScrollBar mBar;

    List<GameObject> mObjList = new List<GameObject>();

    bool mbUpdateBar = true;

    // Use this for initialization
    void OnEnable()
    {
        UIEventListener.Get(mRechargeBtn).onClick = OnClickRecharge;
        UIEventListener.Get(mBuyBtn).onClick = OnClickBuy;

        EventMgr.RegisterEvent(EventEnum.OnBuyGrowUpFund, OnBuyGrowUpFund);

        // Arms the one-time scroll positioning done in LateUpdate for this enable.
        mbUpdateBar = true;
        Init();
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBuyGrowUpFund, OnBuyGrowUpFund);

        foreach (GameObject obj in mObjList)
        {
            Destroy(obj);
        }
        mObjList.Clear();

        ResetPanel();
    }

    /// <summary>
    /// Hides both this object's UIPanel and the list's UIPanel with zero alpha and by disabling
    /// them; either one may be absent.
    /// </summary>
    void ResetPanel()
    {
        UIPanel panel1 = GetComponent<UIPanel>();
        if (panel1 != null)
        {
            panel1.alpha = 0.0f;
            panel1.enabled = false;
        }
        UIPanel panel2 = mParentObj.GetComponent<UIPanel>();
        if (panel2 != null)
        {
            panel2.alpha = 0.0f;
            panel2.enabled = false;
        }
    }

    void OnClickRecharge(GameObject obj)
    {
        Singleton<TimeShopMgr>.Ins.TryShopMoneyShopUI();
    }


    void OnClickBuy(GameObject obj)
    {
        // Flag 1 means the fund is already bought, so a second purchase is ignored.
        if (Player.PlayerBase.GetPlayerParam(GameMD.MD_GROWUPFUND_FLAG) == 1)
        {
            return;
        }

        uint lvNeed = Table<GameConfigField>.GetField((int)GameConfigKeys.GrowUpFundNeedVipLv).mValue;
        if (lvNeed > Player.GetVIPLevel())
        {
            CommonTip.PushMsg(string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyGrowUpFundNeedVipLv).mStrContent, lvNeed));
            return;
        }

        GrowUpFundCurrencyCmd cmd = new GrowUpFundCurrencyCmd();
        cmd.mbNormalShow = true;
        cmd.SetType(CurrencyLogicType.CULOGIC_GROWUPFUND);
        cmd.AddCost(CurrencyType.TOKEN, Table<GameConfigField>.GetField((int)GameConfigKeys.GrowUpFundNeedToken).mValue);
        CurrencyExProxy.UseCurrency(cmd);
    }

    void OnBuyGrowUpFund(EventArgEx arg)
    {
        // The flag is set before the rows refresh because SetBtnEnabled reads it to unlock each
        // row's claim button.
        Player.PlayerBase.SetPlayerParam(GameMD.MD_GROWUPFUND_FLAG, 1);

        Player.SendMessage(new CGGrowUpFund() { Type = 1 });
        foreach (GameObject obj in mObjList)
        {
            WonderfulAwardUI_GrowUpFundChild growUpChild = obj.GetComponent<WonderfulAwardUI_GrowUpFundChild>();
            growUpChild.SetBtnEnabled();
        }

        mBuyBtn.GetComponent<BoxCollider>().enabled = false;
        GameTool.SetImgGray(mBuyBtnSprite, true);

        // WonderfulEnterScript listens for OnUpdateRecharge and refreshes its entry button.
        EventMgr.FireEvent(EventEnum.OnUpdateRecharge);
    }

    void LateUpdate()
    {
        // UpdateBar clears mbUpdateBar, so it runs only in the first LateUpdate after each
        // OnEnable.
        if (!mbUpdateBar)
        {
            return;
        }

        UpdateBar();
    }

    void Init()
    {
        mTipsLabel.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.BuyGrowUpFund).mStrContent;
        mNeedTokenLa.text = Table<GameConfigField>.GetField((int)GameConfigKeys.GrowUpFundNeedToken).mValue.ToString();

        if (Player.PlayerBase.GetPlayerParam(GameMD.MD_GROWUPFUND_FLAG) == 1)
        {
            mBuyBtn.GetComponent<BoxCollider>().enabled = false;
            GameTool.SetImgGray(mBuyBtnSprite, true);
        }

        foreach (GrowUpFundField field in Table<GrowUpFundField>.GetElemAt())
        {
            GameObject obj = GameObject.Instantiate(mChildUI) as GameObject;

            Transform tf = obj.transform;
            tf.parent = mParentObj;
            tf.localPosition = Vector3.zero;
            tf.localScale = new Vector3(1f, 1f, 1f);
            obj.SetActive(true);

            WonderfulAwardUI_GrowUpFundChild growUpChild = obj.GetComponent<WonderfulAwardUI_GrowUpFundChild>();
            growUpChild.Init(field);
            mObjList.Add(obj);

        }

        mBar.scrollValue = 0.0f;

        // An NGUI drag scale with X at zero allows only vertical dragging of the list.
        mParentObj.GetComponent<UIDraggablePanel>().scale = new Vector3(0, 1f, 0);

        UITable table = mParentObj.GetComponent<UITable>();
        table.repositionNow = true;
        // A single column lays the rows out as a vertical list.
        table.columns = 1;
        table.Reposition();
    }

    void UpdateBar()
    {
        //显示条数
        float setValue = 0.0f;
        Int32 itemNum = 3;

        Int32 currIndex = 1;
        Int32 setIndex = 1;

        // currIndex becomes the 1-based position of the first row whose claim button is enabled
        // and visible, and setIndex is one past it; rows lacking the child component or a collider
        // are skipped without being counted.
        foreach (GameObject obj in mObjList)
        {
            WonderfulAwardUI_GrowUpFundChild growUpChild = obj.GetComponent<WonderfulAwardUI_GrowUpFundChild>();
            if (null == growUpChild) continue;
            GameObject getbtn = growUpChild.mGetBtn;
            if (null == getbtn || getbtn.GetComponent<BoxCollider>() == null) continue;
            if (getbtn.GetComponent<BoxCollider>().enabled && getbtn.activeSelf)
            {
                setIndex = currIndex + 1;
                break;
            }
            ++currIndex;
        }
        // Within the first three rows the list stays at the top; beyond that it scrolls to
        // setIndex over the row count. With 10 rows and the 5th claimable, setIndex 6 gives 0.6;
        // with none claimable setIndex stays 1 and the value stays 0.
        if (setIndex > itemNum)
        {
            setValue = (float)setIndex / (float)mObjList.Count;
        }
        mBar.scrollValue = setValue;

        mbUpdateBar = false;
    }
}
