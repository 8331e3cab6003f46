/*
 * Shows one accumulated top-up tier: the amount needed, the remaining shortfall, the rewards
 * filled by the base class, and a claim button. The button's state depends on TopUpMgr.ActivityRMB
 * against the tier cost and on whether the tier was already claimed. A click sends RequestAward
 * with the tier's id, and both the success and the failure events refresh the button.
 */
using UnityEngine;

public class TopUpUI_Addon_Bar : TopUpUI_ItemArray_Bar
{
    public UILabel LeftCountLb;
    public UILabel NeedCountLb;
    public GameObject[] LeftCountLbs;
    public GameObject AddonAwardBtn;

    public GameObject AwardDone;

    void Start()
    {
        UIEventListener.Get(AddonAwardBtn).onClick = OnAwardBtn;

        RegEvents();
    }

    void OnDestroy()
    {
        UnRegEvents();
    }

    /// <summary>
    /// Every bar listens to the same events, so any award result refreshes all bars.
    /// </summary>
    void RegEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnTopUpAwardSucess, OnTopUpAwardDone);
        EventMgr.RegisterEvent(EventEnum.OnTopUpAwardFailed, OnTopUpAwardDone);
    }
    void UnRegEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnTopUpAwardSucess, OnTopUpAwardDone);
        EventMgr.UnRegisterEvent(EventEnum.OnTopUpAwardFailed, OnTopUpAwardDone);
    }

    void OnTopUpAwardDone(EventArgEx arg)
    {
        UpdateBtnState();
    }

    /// <summary>
    /// The tier id passed to RequestAward and the claimed check, and the tier cost used by
    /// MoneyEnough; both are set in Set.
    /// </summary>
    uint mRequestID = 0;
    uint mNeedCost = 0;

    void OnAwardBtn(GameObject go)
    {
        Singleton<TopUpMgr>.Ins.RequestAward(TopUpType.eAddUp, mRequestID);
    }

    /// <summary>
    /// Labels show amounts divided by 100 with integer division. The shortfall is computed only
    /// when the money is not enough, so the uint subtraction cannot wrap. For example, a cost of
    /// 5000 with 1200 held shows 50 needed and 38 left.
    /// </summary>
    public void Set(TopUpAwardArray tData, int iTopUpIndex)
    {
        uint iRmbGot = Singleton<TopUpMgr>.Ins.ActivityRMB;
        mRequestID = (uint)iTopUpIndex;
        mNeedCost = tData.mNeedCost;

        if (LeftCountLb != null)
        {
            if (MoneyEnough(tData.mNeedCost))
            {
                SetLeftCountLbs(false);
            }
            else
            {
                SetLeftCountLbs(true);
                LeftCountLb.text = string.Empty + ((tData.mNeedCost - iRmbGot) / 100) + RMBSTR;
            }
        }

        if (NeedCountLb != null)
        {
            NeedCountLb.text = string.Empty + (tData.mNeedCost / 100) + RMBSTR;
        }

        Set(tData);

        UpdateBtnState();
    }

    /// <summary>
    /// Has three states. If the tier is paid and claimed, the done marker shows and the button is
    /// hidden. If it is paid but unclaimed, the button is clickable. If it is not yet paid, the
    /// button stays visible with its collider off. The button is greyed only in the unpaid state.
    /// </summary>
    private void UpdateBtnState()
    {
        bool iStateBtn = false;
        if (MoneyEnough(mNeedCost))
        {
            if (Singleton<TopUpMgr>.Ins.IsAddAwardDone(mRequestID))
            {
                iStateBtn = true;
                if (AwardDone != null)
                    AwardDone.SetActive(true);
                AddonAwardBtn.SetActive(false);
                AddonAwardBtn.GetComponent<Collider>().enabled = false;
            }
            else
            {
                iStateBtn = true;
                if (AwardDone != null)
                    AwardDone.SetActive(false);
                AddonAwardBtn.SetActive(true);
                AddonAwardBtn.GetComponent<Collider>().enabled = true;
            }
        }
        else
        {
            iStateBtn = false;
            if (AwardDone != null)
                AwardDone.SetActive(false);
            AddonAwardBtn.SetActive(true);
            AddonAwardBtn.GetComponent<Collider>().enabled = false;
        }

        UISprite imgTarget = AddonAwardBtn.GetComponent<UIImageButton>().target;
        GameTool.SetImgGray(imgTarget, !iStateBtn);
    }

    public override void Set(TopUpAwardArray tData)
    {
        base.Set(tData);        
    }

    /// <summary>
    /// Reads the CASH currency's name from the table on every access.
    /// </summary>
    string RMBSTR
    {
        get
        {
            return Table<CurrencyField>.GetField((int)CurrencyType.CASH).mMoneyName;
        }
    }

    /// <summary>
    /// Holding exactly the needed amount counts as enough.
    /// </summary>
    bool MoneyEnough(uint uNeed)
    {
        uint uHaved = Singleton<TopUpMgr>.Ins.ActivityRMB;
        return uHaved >= uNeed;
    }

    public void SetLeftCountLbs(bool bState)
    {
        foreach (GameObject go in LeftCountLbs)
        {
            if (go != null)
            {
                go.SetActive(bState);
            }
        }
    }
}
