/*
 * Confirmation popup for speeding up the building selected in HomeUIBase by BuildGUID and
 * BuildPos. Init turns the building's remaining busy time, scaled by a VIP percentage, into a
 * currency cost and shows it. OK sends a CG_Speed request through HomeLogic and hides the popup.
 * The input listener is held while the popup is enabled and released when it is disabled.
 */
using UnityEngine;
 
public class SpeedBuildUI : MonoBehaviour
{
    //  加速
    public GameObject   mLabel      = null;                  //  标签
    public GameObject   mBtnOk      = null;                  //  OK
    public GameObject   mBtnExit        = null;                  //  返回

    public Vector3 mPos =new Vector3(0, 0, -100);

    //  注册监听
    void OnEnable() 
    {
        GameInputEx.HoldListener();
    }

    //  登出监听
    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    void Start()
	{
        gameObject.transform.localPosition = mPos;
        UIEventListener.Get(mBtnOk).onClick = OnBtnOk;
        UIEventListener.Get(mBtnExit).onClick   = OnBtnExit;
        Init();
	}

    //  点击OK
    void OnBtnOk( GameObject obj )
    {
        HomeLogic.BuildMsgBaseHandle(CGHomeType.CG_Speed, HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        OnBtnExit(null);
    }

    //  点击退出
    void OnBtnExit( GameObject obj )
    {
        UIMgr.GetInstence().HideUI(PathConfig.BuildSpeedUI);
    }

    void Init()
    {
        // Default text, which stays when the building is not found.
        mLabel.GetComponent<UILabel>().text = Table<StrDicField>.GetField((int)STRDIC_TYPE.SpeedBtn).mStrContent;

        BuildingArchive ba = HomeData.GetBuild(HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        if (null != ba)
        {
            uint remainTime = 0;
            uint curTime = Player.GetCurServerTime();
            // Remaining time stays 0 when the building is not busy.
            if (HomeData.IsBuildBusy(ba.m_uBuildGUID, curTime))
            {
                // 建筑剩余时间
                remainTime = (uint)HomeData.GetRaminBuildBusyTime(ba.m_uBuildGUID, curTime, true);
            }

            BulidField mBulidfield = Table<BulidField>.GetField((int)ba.m_uBuildType);
            int  nVipLevel  = Player.GetVIPLevel();                                          //  Vip等级
            VipInfoField vipField = Table<VipInfoField>.GetField(nVipLevel);
            if (HomeData.IsBuildSelfBusy(ba.m_uBuildGUID, curTime))
            {
                // The VIP rate is a percentage, rounded up. For example, 300 s at rate 50 gives
                // ceil(150) = 150.
                remainTime = (uint)Mathf.CeilToInt(remainTime * vipField.miBuildSpeedCostRate * 1.0f / 100);
            }
            else if (mBulidfield.mType == 0 || mBulidfield.mType == 26 ||
                mBulidfield.mType == 27 || mBulidfield.mType == 28) //建造船只
            {
                // Factory types 0, 26, 27 and 28 use the troop-factory rate. Other building types
                // keep the unscaled time.
                remainTime = (uint)Mathf.CeilToInt(remainTime * vipField.miTroopFactorySpeedCostRate * 1.0f / 100);
            }

            // The cost comes from the TIME currency conversion of the remaining time.
            int nCostNum = CurrencyExProxy.GetCurrencyExCount((uint)CurrencyType.TIME, remainTime);
            if (null != mBulidfield)
            {
                mLabel.GetComponent<UILabel>().text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.SpeedTips).mStrContent, nCostNum);
            }
        }
    }

    /// <summary>
    /// Hides the popup the same way OnBtnExit does.
    /// </summary>
    private void OnClick()
    {
        UIMgr.GetInstence().HideUI(PathConfig.BuildSpeedUI);
    }
}
