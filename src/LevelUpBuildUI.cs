using UnityEngine;

/// <summary>
/// Level-up confirmation for the building chosen in HomeUIBase: the next level's costs, and OK sends the
/// level-up through HomeLogic.BuildMsgBaseHandle.
/// </summary>
public class LevelUpBuildUI : MonoBehaviour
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
        // DealBuildUpGrade hides the panel once the upgrade starts; a refusal leaves it open.
        HomeLogic.BuildMsgBaseHandle(CGHomeType.CG_LevelUp, HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
    }

    void OnBtnExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.BuildLevelUpUI);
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
        mLabel.GetComponent<UILabel>().text = Table<StrDicField>.GetField((int)STRDIC_TYPE.CancelBtn).mStrContent;
        BuildingArchive build = HomeData.GetBuild(HomeUIBase.BuildGUID, HomeUIBase.BuildPos);
        if (build == null)
            return;
        BulidField tab = HomeTabLogic.GetBuildTab((int)build.m_uBuildType);
        if (tab == null || tab.mNextIndex < 0)
            return;
        BulidField next = Table<BulidField>.GetField(tab.mNextIndex);
        mLabel.GetComponent<UILabel>().text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.LookOnBtn).mStrContent,
            next.mLevel, next.mNeedMoney, next.mNeedOre, next.mPlayerLevel);
    }
}
