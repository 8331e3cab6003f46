/*
 * Shows a tip panel whose text and buttons depend on a TipType code passed as UI argument 0 when
 * the panel opens. Start picks the message and shows the Cancel button only for the clear-data
 * confirmation. OK runs any callback set through SetCallBack and hides the panel. For every type
 * except CLEARDATAENSURE, OK then also switches the game state to "Update". Cancel only hides the
 * panel.
 */
using UnityEngine;

public class GameTimeOutUI : MonoBehaviour
{
    public enum TipType
    {
        TIMEOUT,
        DATAERROR,
        SESSIONERROR,
        CLEARDATAENSURE
    }

    public delegate void ProcCallBack();

    public GameObject OKBtn;

    public GameObject CancelBtn;

    public UILabel LabelUI;

    TipType mTipType;

    ProcCallBack mProcCallBack;

    public void SetCallBack(ProcCallBack cancelBack)
    {
        mProcCallBack = cancelBack;
    }

    void Start()
    {
     
        // The code is read as a uint and matched against the enum values 0 to 3. Any other number
        // matches no branch, so the label keeps its text and Cancel stays hidden.
        uint nType = UIMgr.GetInstence().GetUIArg<uint>(PathConfig.GameTimeOutUI, 0);

        if (nType == (uint)TipType.TIMEOUT)
        {
            LabelUI.text = StrDicField.GetStr(STRDIC_TYPE.GameTimeOut);           
        }
        else if (nType == (uint)TipType.DATAERROR)
        {
            LabelUI.text = StrDicField.GetStr(STRDIC_TYPE.GameDataError);           
        }
        else if (nType == (uint)TipType.SESSIONERROR)
        {
            LabelUI.text = StrDicField.GetStr(STRDIC_TYPE.GameAccountError);          
        }
        else if (nType == (uint)TipType.CLEARDATAENSURE)
        {
            string tempStr = StrDicField.GetStr(STRDIC_TYPE.TempAccount);
            // The TempAccount text marks line breaks with '$', and they are replaced with newlines
            // here.
            LabelUI.text = tempStr.Replace('$', '\n');
        }
        mTipType = (TipType)nType;
        if (mTipType == TipType.CLEARDATAENSURE)
        {
            CancelBtn.SetActive(true);
        } 
        else
        {
            CancelBtn.SetActive(false);
        }

        UIEventListener.Get(OKBtn).onClick = OnOK;
        UIEventListener.Get(CancelBtn).onClick = OnCancel;
    }

    // 确定
    void OnOK(GameObject obj)
    {
        if (mProcCallBack != null)
        {
            mProcCallBack();
        }
        if (mTipType == TipType.CLEARDATAENSURE)
        {
            UIMgr.GetInstence().HideUI(PathConfig.GameTimeOutUI);          
        }
        else
        {
            UIMgr.GetInstence().HideUI(PathConfig.GameTimeOutUI);  
            GameState.ChangeState("Update");
        }
    }

    // 取消
    void OnCancel(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.GameTimeOutUI);           
    }
}
