/*
 * Shows one shared confirmation dialog held in the static mInstance. ShowVerifyInfo either runs
 * the action at once, when SettingMgr already has its play flag, or fills the texts and binds OK
 * to the action. When no instance exists yet, the text and action wait in static fields until
 * Awake applies them. The checkbox, through OnActivate, and the cancel button set or remove the
 * play flag.
 */
using UnityEngine;

public class AgainToVerify : MonoBehaviour {

	public GameObject OKButton;
	public GameObject CancelButton;
    public GameObject checkbox;
	public UILabel VerifyInfoText;
    public UILabel VerifyInfoTextEx;
    /// <summary>
    /// The play flag of the current request; Play_None means no checkbox and no flag handling.
    /// </summary>
    private static SettingMgr.PlayFlag mType;

    static string TipText = string.Empty;
	static UIEventListener.VoidDelegate ProcFunc;

    public delegate void ProcCancelCallBack();
    static ProcCancelCallBack mCancelCallBack;

	static AgainToVerify mInstance;

    /// <summary>
    /// One-shot request to hold game input the next time the dialog is enabled; OnEnable consumes
    /// it.
    /// </summary>
    public static bool mbTmpLockCamera = false;
    bool mbLockCamera = false;

    void OnEnable()
    {
        if (mbTmpLockCamera)
        {
            GameInputEx.HoldListener();
            mbTmpLockCamera = false;
            mbLockCamera = true;
        }
    }
    void OnDisable()
    {
        if (mbLockCamera)
        {
            GameInputEx.RecoverListener();
            mbLockCamera = false;
        }
    }

	// Use this for initialization
	void Awake () {
		mInstance = this;		
		UIEventListener.Get(CancelButton).onClick = ClickCancelBtn;
		gameObject.SetActive(false);

		// Applies a request made by ShowVerifyInfo before the dialog existed, then clears it so it
		// is not applied twice.
		if(TipText != string.Empty && ProcFunc != null)
		{
			UIEventListener.Get(mInstance.OKButton).onClick = ProcFunc;
            if (mType == SettingMgr.PlayFlag.Play_None)
            {
                VerifyInfoTextEx.text = TipText;
                VerifyInfoText.text = string.Empty;
                checkbox.SetActive(false);
            }
            else
            {
                VerifyInfoText.text = TipText;
                VerifyInfoTextEx.text = string.Empty;
                checkbox.SetActive(true);
                checkbox.GetComponent<UICheckbox>().isChecked = false;
            }
			TipText = string.Empty;
			ProcFunc = null;
		}
	}
	
									
	public static void ShowVerifyInfo( string strText, UIEventListener.VoidDelegate func,SettingMgr.PlayFlag Type = SettingMgr.PlayFlag.Play_None)
	{
        // When the flag is already set, the action runs with a null GameObject and no dialog is
        // shown.
        if (SettingMgr.GetPalyFlagDic(Type))
        {
            if (func != null)
            {
                  func(null);
            }
            return;
        }
        mType = Type;
		// With no instance yet, the request is stored statically and the UI is loaded; Awake picks
		// it up.
		if( null == mInstance)
		{
			TipText = strText;
			ProcFunc = func;
			UIMgr.GetInstence().ShowUI(PathConfig.AgaigVerifyUIDir);
		}
		else
		{
            if (mType == SettingMgr.PlayFlag.Play_None)
            {
                mInstance.VerifyInfoTextEx.text = strText;
                mInstance.VerifyInfoText.text = string.Empty;
                mInstance.checkbox.SetActive(false);
            }
            else
            {
                mInstance.VerifyInfoText.text = strText;
                mInstance.VerifyInfoTextEx.text = string.Empty;
                mInstance.checkbox.SetActive(true);
                mInstance.checkbox.GetComponent<UICheckbox>().isChecked = false;
            }
			mInstance.gameObject.SetActive(true);
			UIEventListener.Get(mInstance.OKButton).onClick = func;
			// Clears any earlier cancel callback, so SetCancelCallBack must be called after
			// ShowVerifyInfo to take effect here.
			mCancelCallBack = null;
		}
	}

	public static void SetCancelCallBack( ProcCancelCallBack cancelBack)
	{
		mCancelCallBack = cancelBack;
	}
	
	void ClickCancelBtn(GameObject go)
	{
		gameObject.SetActive(false);
        SettingMgr.RemovePlayFlagDic(mType);
        if (mCancelCallBack != null)
        {
            mCancelCallBack();
        }
	}

    public static void CloseVerifyUI()
    {
        if (mInstance)
        {
            mInstance.gameObject.SetActive(false);
        }
    }

    public static void DestroyObj()
    {
        if (mInstance)
        {
            Destroy(mInstance.gameObject);
        }
    }

    /// <summary>
    /// Checkbox toggle: checking sets the flag so later requests of this type skip the dialog, and
    /// unchecking removes it.
    /// </summary>
    void OnActivate(bool state)
    {
        if (mType == SettingMgr.PlayFlag.Play_None)
        {
            return;
        }
        if (state)
        {
            SettingMgr.SetPlayFlagDic(mType);
        }
        else
        {
            SettingMgr.RemovePlayFlagDic(mType);
        }
    }

	void OnClick()
	{
		CloseVerifyUI();
	}
}
