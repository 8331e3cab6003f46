/*
 * Shows the recharge reward for the player's VIP level, with left and right buttons that shift the
 * reward view by one step, the current level text and an exit button.
 */
using UnityEngine;

public class VipUI : MonoBehaviour
{
    public GameObject mVipRewardObjTemp;
    public GameObject mTrsObj;
    public UIScrollBar mBar;
    public UILabel mCurVipLvLabel;
    public GameObject objBtnExit;
    public GameObject mLBtn;
    public GameObject mRBtn;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(objBtnExit).onClick += OnClkExit;
        UIEventListener.Get(mLBtn).onClick += OnClickL;
        UIEventListener.Get(mRBtn).onClick += OnClickR;
        RefreshUI();
    }

    private void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.VIPUI);
    }

    private void OnClickL(GameObject obj)
    {
        mVipRewardObjTemp.GetComponent<RechargeRewardUI>().MoveUI(-1);
    }

    private void OnClickR(GameObject obj)
    {
        mVipRewardObjTemp.GetComponent<RechargeRewardUI>().MoveUI(+1);
    }

    private void RefreshUI()
    {
        int vipLevel = Player.GetVIPLevel();
        if (vipLevel <= 0)//没有VIP或是VIP0的时候显示VIP1
        {
            vipLevel = 1;
        }
        RechargeField field = Table<RechargeField>.GetField(vipLevel);
        mVipRewardObjTemp.GetComponent<RechargeRewardUI>().Set(field);

        // The label shows the real level, so a non-VIP player sees level 0 above the level 1
        // reward chosen earlier.
        mCurVipLvLabel.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.CurVipLv).mStrContent, Player.GetVIPLevel());

        mTrsObj.SetActive(true);
        // The check keeps PanelLoader from being added twice if RefreshUI runs again.
        if (this.gameObject.GetComponent<PanelLoader>() == null)
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
    }

    void LateUpdate()
    {
    }
}
