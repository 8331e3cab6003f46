/*
 * Shows the local player's own point, including name, protection label, stock and double-output
 * flag. It keeps a reference to the point the dialog passes, not a copy. Twice a second Update
 * redraws the protection countdown. Once the countdown reaches zero it reruns Show so the
 * protection label switches. Disabling the panel also hides the team info UI its button may have
 * opened.
 */
using UnityEngine;

public class StarCaptureDlgStateGather : MonoBehaviour 
{
    public UILabel uiSelfName;
    public UILabel uiProtectState;
    public UILabel uiProtectTime;
    public UILabel uiStock;
    public UISprite uiStockIcon;
    public GameObject uiDoubleOut;
    public GameObject uiUpDatePvp;

    MiningPoint mPt = null;

    /// <summary>
    /// Time.time of the last check, used to throttle Update to every half second.
    /// </summary>
    float mfLastUpdateTime = 0;

    void Start()
    {
        UIEventListener.Get(uiUpDatePvp).onClick = OnClickuiUpDatePvpBtn;
    }

    void OnDisable()
    {
        UIMgr.GetInstence().HideUI(PathConfig.PvpTeamInfoUI);
    }

    void Update()
    {
        float nowTime = Time.time;
        if (nowTime - mfLastUpdateTime < 0.5)
        {
            return;
        }
        mfLastUpdateTime = nowTime;

        if (mPt != null)
        {
            uint nDownTime = mPt.GetProtectDownTime();
            if (nDownTime == 0)
            {
                // While the countdown stays at zero this full redraw repeats every half second.
                Show(mPt);
            }
            else
            {
                uiProtectTime.text = GameTool.GetStrTimeBySecond((int)nDownTime);
            }  
        }
    }

    public void Show(MiningPoint pt)
    {
        mPt = pt;
        uiSelfName.text = pt.mOwnerName;

        if (pt.IsProtected())
        {
            string szMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.MiningProtected).mStrContent;
            uiProtectState.text = szMsg;
        }
        else
        {
            string szMsg = Table<StrDicField>.GetField((int)STRDIC_TYPE.MiningNoProtect).mStrContent;
            uiProtectState.text = szMsg;
        }

        uiStock.text = "" + pt.mStock;

        if (pt.mDoubleOut)
        {
            uiDoubleOut.SetActive(true);
        }
        else
        {
            uiDoubleOut.SetActive(false);
        }

        MiningPointOut outPt = pt.GetFirstOutPut();
        CurrencyField curField = Table<CurrencyField>.GetField((int)outPt.mOutType);

        // A SpriteLoader is added only if missing, so repeated Show calls reuse one component.
        if (uiStockIcon.gameObject.GetComponent<SpriteLoader>() == null) uiStockIcon.gameObject.AddComponent<SpriteLoader>();
        uiStockIcon.gameObject.GetComponent<SpriteLoader>().atlasPath = curField.mStrAtlas;
        uiStockIcon.gameObject.GetComponent<SpriteLoader>().spriteName = curField.mStrSpriteName;
    }

    public void Fresh(MiningPoint pt)
    {
        mPt = pt;

        if (null != uiStock && null != mPt)
        {
            uiStock.text = mPt.mStock.ToString();
        }
    }

    void OnClickuiUpDatePvpBtn(GameObject go)
    {
        // uint.MaxValue in mCaptureMining means the player holds no point, so the team view is
        // refused with a tip.
        if (Player.PlayerBase.mCapture.mCaptureMining == uint.MaxValue)
        {
            CommonTip.PushMsg(STRDIC_TYPE.CaptureJumpNoArea, new object[0]);
            return;
        }

        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.PvpTeamInfoUI);
        if (null != obj)
        {
            obj.SetActive(true);
            obj.GetComponent<ChallengeTip>().FlushSelfMiningData(mPt);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.PvpTeamInfoUI, 101, mPt);
        } 
    }
}
