/*
 * Drives a gift-code redemption panel. The confirm button checks the typed code, parses it as a
 * ulong and sends it in a CGReqGiftPackage. The OnGiftRet event then shows a success or failure
 * mark for three seconds. The OnGiftRet handler is registered only while the component is enabled,
 * and local validation failures fire OnGiftRet with 0 themselves so they reuse the same failure
 * display.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
public class CDKUIScript : MonoBehaviour
{
    public GameObject objBtnCDK;
    public GameObject objCDKInput;
    //发放成功标记
    public GameObject objOk;
    //发放失败标记
    public GameObject objFail;
    public GameObject objExit;

    void Start()
    {
        UIEventListener.Get(objBtnCDK).onClick += OnClkCDKBtn;
        UIEventListener.Get(objCDKInput).OnUIInputChange += OnCDKInputChange;

        UIEventListener.Get(objExit).onClick += OnClkExit;

        // Start hides both marks so the panel opens with neither shown.
        HideRetFlag();
    }

    void HideRetFlag()
    {
        // Cancelling any pending invoke lets this method serve both as a direct call and as the
        // timer target.
        CancelInvoke("HideRetFlag");
        if (objOk != null)
        {
            objOk.SetActive(false);
        }
        if (objFail != null)
        {
            objFail.SetActive(false);
        }
    }

    void OnEnable()
    {
        EventMgr.RegisterEvent(EventEnum.OnGiftRet, OnGiftRet);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnGiftRet, OnGiftRet);
    }

    void OnGiftRet(EventArgEx arg)
    {
        // The first event argument is the result code; only 1 counts as success, and any other
        // value shows the failure mark.
        bool bIsOk = arg.Get<int>(0) == 1;
        if (objOk != null)
        {
            objOk.SetActive(bIsOk);
        }
        if (objFail != null)
        {
            objFail.SetActive(!bIsOk);
        }
        //兑换成功清空输入框
        if (bIsOk)
        {
            objCDKInput.GetComponent<UIInput>().text = string.Empty;
        }
        //3秒后隐藏对钩和X
        CancelInvoke("HideRetFlag");
        Invoke("HideRetFlag", 3);
    }

    void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.CDKUI);
    }

    void OnCDKInputChange(UIInput goScript)
    {
    }

    IEnumerator OnCDKInputChangeEx(UIInput goScript)
    {
        yield return null;
        bool bIsOk = goScript.text.Length == goScript.maxChars;
        UIImageButton OKBtn = objBtnCDK.GetComponent<UIImageButton>();
        OKBtn.Enable(bIsOk);
        GameTool.SetImgGray(OKBtn.target, !bIsOk);
    }

    void OnClkCDKBtn(GameObject go)
    {
        string strCDK = objCDKInput.GetComponent<UIInput>().text;
        // Codes shorter than 15 characters are rejected before parsing; longer text must still
        // parse as a ulong.
        if (strCDK.Length < 15)
        {
            CommonTip.PushMsg(STRDIC_TYPE.CDK_RET_INVALID);
            EventMgr.FireEvent(EventEnum.OnGiftRet, 0);
            return;
        }

        ulong givid;
        // NumberStyles.Number also accepts surrounding white space and group separators of the
        // current culture; text too large for a ulong fails here.
        if (!ulong.TryParse(strCDK, NumberStyles.Number, NumberFormatInfo.CurrentInfo, out givid))
        {
            CommonTip.PushMsg(STRDIC_TYPE.CDK_RET_INVALID);
            EventMgr.FireEvent(EventEnum.OnGiftRet, 0);
            return;
        }

        CGReqGiftPackage pmsg = new CGReqGiftPackage();
        pmsg.CDK = givid;

        // The bag check comes after parsing and, unlike the checks above, shows BagFull without
        // firing OnGiftRet, so no failure mark appears.
        if (ItemOperate.GetPackageSpace(1) <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
            return;
        }

        Player.SendMessage(pmsg);
        // Shows a waiting overlay with the RequireData text once the request has been sent.
        WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent, 0, false, WaitUpdateType.Normal);
    }
}
