/*
 * Confirmation dialog for cancelling a building's level-up. The target is the building named by
 * the static HomeUIBase.BuildGUID and BuildPos; OK sends CG_CancelLevelUp for it and then hides
 * the dialog, and input listening is held while the dialog is enabled.
 */
using UnityEngine;
using ProtoBuf;

public class CancelLevelUpUI : MonoBehaviour
{
    public GameObject mLabel = null;
    public GameObject mBtnOk = null;
    public GameObject mBtnExit = null;
    public Vector3 mPos = new Vector3(0.0f, 0.0f, -100.0f);

    void Start()
    {
        gameObject.transform.localPosition = mPos;
        UIEventListener.Get(this.mBtnOk).onClick = this.OnBtnOk;
        UIEventListener.Get(this.mBtnExit).onClick = this.OnBtnExit;

        Init();
    }

    void OnBtnOk(GameObject obj)
    {
        HomeLogic.BuildMsgBaseHandle(CGHomeType.CG_CancelLevelUp, HomeUIBase.BuildGUID, HomeUIBase.BuildPos);

        OnBtnExit(null);
    }

    void OnBtnExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.BuildCancelLevel);    
    }

    void OnEnable()
    {
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    void Init()
    {
        // Generic text first, replaced by the tips text when both the building and its table row
        // are found.
        mLabel.GetComponent<UILabel>().text = Table<StrDicField>.GetField((int)STRDIC_TYPE.CancelLevelUp).mStrContent;
        BuildingArchive build = HomeData.GetBuild(HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        if(build != null)
        {
            BulidField tab = Table<BulidField>.GetField((int)build.m_uBuildType);
            if(tab != null)
            {
                mLabel.GetComponent<UILabel>().text = Table<StrDicField>.GetField((int)STRDIC_TYPE.CancelLevelUpTips).mStrContent;
            }
        }
    }

}
