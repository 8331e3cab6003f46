/*
 * Drives a two-tab window with an LvUp panel, an Add panel and four currency labels. Awake saves
 * each panel's starting position and the title text, and registers the tab click event and exit
 * button. OnEnable shows both tabs in the player's own home. Elsewhere it hides them, shows the
 * title formatted with the other player's name and forces the Add tab. It then shows the current
 * tab, fills the currency labels and subscribes to money changes; OnDisable unsubscribes.
 */
using UnityEngine;

public class MagicAdd : TechUIEventDispatch
{
    private enum MainTabType
    {
        LvUp,
        Add,
    }

    public UIImageButton mainTabLvUp;
    public UIImageButton mainTabAdd;
    public UILabel LabelFriendTitle;

    public UIImageButton lvupBtn;
    public GameObject panelLvup;
    public GameObject panelAdd;
    public GameObject mExitBtn;

    public UILabel[] labelMoney = null;

    private MainTabType mCurMainType;
    private string mstrTitle=string.Empty;
    private Vector3 mTmpPos;
    private Vector3 mTmpPos1;

    protected override void RegisterUIEvent()
    {
        RegEvent("MainTab_OnClk", OnClkMainTab);
    }

    void Awake()
    {
        // 记录位置、注册事件
        mTmpPos = panelLvup.transform.localPosition;
        // Saved here because ShowMainTab moves both panels and must restore these exact positions.
        mTmpPos1 = panelAdd.transform.localPosition;
        // The label's initial text is kept as a format string for the visited player's name.
        mstrTitle = LabelFriendTitle.text;
        RegisterUIEvent();

        UIEventListener.Get(mExitBtn).onClick = OnExit;
    }

    private void OnExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.MagicUpUI);
    }

    void OnEnable()
    {
        if (HomeDataSource.IsInSelfHome())
        {
            mainTabAdd.gameObject.SetActive(true);
            mainTabLvUp.gameObject.SetActive(true);
            LabelFriendTitle.gameObject.SetActive(false);
        }
        else
        {
            //执行隐藏。
            panelLvup.SetActive(false);
            mainTabAdd.gameObject.SetActive(false);
            mainTabLvUp.gameObject.SetActive(false);
            LabelFriendTitle.gameObject.SetActive(true);
            LabelFriendTitle.text = string.Format(mstrTitle, OtherPlayer.Name);
            // mCurMainType persists between enables, so the next visit home shows whichever tab
            // was last selected.
            mCurMainType = MainTabType.Add;
        }
        ShowMainTab(mCurMainType);




        // Called with null so the labels are filled at once; the handler does not read its
        // argument.
        RefreshMoney(null);
        EventMgr.RegisterEvent(EventEnum.OnMoneyChange, RefreshMoney);
		
		GameInputEx.HoldListener();
    }
    

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyChange, RefreshMoney);
		
		GameInputEx.RecoverListener();
    }

    private void OnClkMainTab(object[] arg)
    {
        // arg[0] must be a numeric string, "0" for LvUp or "1" for Add; other text makes int.Parse
        // throw.
        ShowMainTab((MainTabType)int.Parse((string)arg[0]));
    }

    private void ShowMainTab(MainTabType aType)
    {
        mCurMainType = aType;
        mainTabLvUp.isEnabled = true;
        mainTabAdd.isEnabled = true;

        // isEnabled = false，则激活
        panelAdd.transform.localPosition = new Vector3(mTmpPos1.x, mTmpPos1.y, 1000);
        // Both panels are first pushed to z 1000, and only the selected one gets its saved depth
        // back; the other is moved away, not deactivated.
        panelLvup.transform.localPosition = new Vector3(mTmpPos.x, mTmpPos.y, 1000);
        if (mCurMainType == MainTabType.LvUp)
        {
            mainTabLvUp.isEnabled = false;
            panelLvup.SetActive(true);
            panelLvup.transform.localPosition = new Vector3(mTmpPos.x, mTmpPos.y, mTmpPos.z);
        }
        else if (mCurMainType == MainTabType.Add)
        {
            mainTabAdd.isEnabled = false;
            panelAdd.SetActive(true);
            panelAdd.transform.localPosition = new Vector3(mTmpPos1.x, mTmpPos1.y, mTmpPos1.z);
        }


        // 更新背景、文字颜色
        mainTabLvUp.UpdateImage();
        mainTabAdd.UpdateImage();

        

    }

    private void RefreshMoney(EventArgEx arg)
    {
        // labelMoney needs at least four entries, in the order money, ore, senior ore, token.
        labelMoney[0].text = string.Empty + PlayerBaseInfoInterface.GetCurrency(CurrencyType.MONEY);
        labelMoney[1].text = string.Empty + PlayerBaseInfoInterface.GetCurrency(CurrencyType.ORE);
        labelMoney[2].text = string.Empty + PlayerBaseInfoInterface.GetCurrency(CurrencyType.SENIORORE);
        labelMoney[3].text = string.Empty + PlayerBaseInfoInterface.GetCurrency(CurrencyType.TOKEN);
    }
}
