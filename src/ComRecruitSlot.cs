/*
 * Drives one commander card in the recruit and roster lists. It shows the portrait, quality frame,
 * level, name and four growth bars, and switches its buttons between a recruit-pool mode and an
 * owned-commander mode. FlushRecruitCMD and FlushSelfCommander set mIsRecruit before calling Init,
 * because Init reads the recruit price only while that flag is true. OnClick uses the same flag to
 * pick which window to open. While enabled, the slot listens for commander exp and info events and
 * refreshes itself by looking its commander up again through mCommanderGUID. ProcessClick does the
 * dismissal checks, deletes the commander locally, and only then informs the server and the main
 * recruit UI.
 */
using UnityEngine;
using System;

public class ComRecruitSlot : MonoBehaviour
{
    // 显示UI头像
    public UISprite UIHeadImage;
    // 名字;
    public UILabel NameText;
    // 等级;
    public UILabel LevelText;
    // 外框背景;
    public UISprite QualityBj;

    /// <summary>
    /// Each growth bar is filled with the commander's growth divided by the table maximum for its
    /// type, so a growth equal to the maximum fills the bar.
    /// </summary>
    public UISlider AttackGrowth;
    public UISlider DefenceGrowth;
    public UISlider ShieldGrowth;
    public UISlider CommandGrowth;
    // 任命按钮;
    public GameObject AppointButton;
    // 招募按钮
    public GameObject RecruitButton;
    // 招募消费金额;
    public GameObject CostMoney;
    // 消费金额对象
    public GameObject MoneyObj;
    // 已任命;
    public GameObject AlreadyAppoint;
    // 休息;
    public GameObject RestImage;

    /// <summary>
    /// Visible only for owned commanders that are not deployed; hidden in recruit mode and for the
    /// deployed commander.
    /// </summary>
    public GameObject DismissalBtn;
    /// <summary>
    /// Recruit pool index; it is passed both to the recruit detail window and to the recruit
    /// button, so both act on the same pool entry.
    /// </summary>
    public int mSlotID;
    /// <summary>
    /// GUID of the commander this slot shows. Init sets it, and every later lookup, event handler,
    /// click and dismissal uses it.
    /// </summary>
    public Int64 mCommanderGUID;

    /// <summary>
    /// True while the slot shows a recruit-pool commander, false for an owned one. It starts true,
    /// so a slot that is never flushed opens the recruit window when clicked.
    /// </summary>
    private bool mIsRecruit = true;

    public Int64 CommanderGUID
    {
        get { return this.mCommanderGUID; }
    }

    public bool Isrecruit
    {
        get { return mIsRecruit; }
    }

    void Start()
    {
        // Assigned with = rather than +=, so this replaces any click handler already on the
        // dismissal button.
        UIEventListener.Get(DismissalBtn).onClick = DismissalBtnOnClick;
    }

    void OnEnable()
    {
        // Registered in OnEnable and removed in OnDisable, so a disabled slot stops reacting to
        // commander updates.
        EventMgr.RegisterEvent(EventEnum.OnCommanderExpChange, OnCommanderExpChange);
        EventMgr.RegisterEvent(EventEnum.OnCommanderInfo, OnCommanderInfo);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCommanderExpChange, OnCommanderExpChange);
        EventMgr.UnRegisterEvent(EventEnum.OnCommanderInfo, OnCommanderInfo);
    }

    // 初始化界面显示;
    public void Init(CommanderArchive commander)
    {
        if (commander == null)
        {
            return;
        }

        // Stored before the table lookup, so even when the type has no CommanderField the slot
        // keeps the GUID for later events and clicks.
        mCommanderGUID = commander.muCommanderGUID.Value;

        CommanderField field = Table<CommanderField>.GetField(commander.muCommanderType);
        if (field == null)
        {
            return;
        }

        LevelText.text = commander.muLevel.ToString();
        // 显示大头像iamge
        SpriteLoader headLoader = UIHeadImage.GetComponent<SpriteLoader>();
        if (null == headLoader)
        {
            headLoader = UIHeadImage.gameObject.AddComponent<SpriteLoader>();
        }
        // The big-head atlas and sprite come from the type's row. A SpriteLoader is added on first
        // use and reused on later calls.
        headLoader.atlasPath = field.mBigHeadAltas;
        headLoader.spriteName = field.mBigHeadImageName;

        SpriteLoader qualityLoader = QualityBj.GetComponent<SpriteLoader>();
        if (null == qualityLoader)
        {
            qualityLoader = QualityBj.gameObject.AddComponent<SpriteLoader>();
        }
        qualityLoader.atlasPath = field.mBigQualityAltas;
        qualityLoader.spriteName = field.mBigQualityImageName;

        CommanderField fieldCmd = Table<CommanderField>.GetField(commander.muCommanderType);
        // 名字;
        NameText.text = fieldCmd.mCommanderName;
        // 士气;
        AttackGrowth.sliderValue = (float)commander.mAttackGrowth / (float)fieldCmd.mMaxAttactGrowth;
        // 物防;
        DefenceGrowth.sliderValue = (float)commander.mDefGrowth / (float)fieldCmd.mMaxDefenceGrowth;
        // 护盾;
        ShieldGrowth.sliderValue = (float)commander.mShieldGrowth / (float)fieldCmd.mMaxShieldGrowth;
        // 航速;
        CommandGrowth.sliderValue = (float)commander.mCommandGrowth / (float)fieldCmd.mMaxCommandGrowth;

        // 如果是显示招募指挥官;
        if (mIsRecruit)
        {
            // Only recruit-pool slots show a price. The amount and currency come from the recruit
            // table row for the same commander type.
            CommanderRecruitField recruitField = Table<CommanderRecruitField>.GetField(commander.muCommanderType);
            CostMoney.GetComponent<RewardCurrency>().InitColor((uint)recruitField.mCostMoney, recruitField.mCurrencyType);
        }
    }

    void OnClick()
    {
        // Recruit slots open the recruit detail window with the pool index; owned slots open the
        // commander window with the GUID.
        if (Isrecruit)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.RecruitComInfoPath, mSlotID);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.CommanderUIdir, CommanderGUID);
        }
    }

    public void FlushRecruitCMD(CommanderArchive commander)
    {
        // Recruit mode: only the recruit button and money object stay visible, while the appoint,
        // dismissal, appointed and rest markers are hidden.
        AppointButton.SetActive(false);
        DismissalBtn.SetActive(false);
        RecruitButton.SetActive(true);
        MoneyObj.SetActive(true);
        AlreadyAppoint.SetActive(false);
        RestImage.SetActive(false);

        // Set before Init so that Init fills in the recruit cost.
        mIsRecruit = true;

        Init(commander);

        // Tells the recruit button which pool entry to recruit.
        RecruitButton.GetComponent<ComRecruitBtn>().mSlotID = mSlotID;
    }
    /// <summary>
    /// 刷新指挥官选择界面;
    /// </summary>
    /// <param name="commander"></param>
    public void FlushSelfCommander(CommanderArchive commander)
    {
        RecruitButton.SetActive(false);
        MoneyObj.SetActive(false);
        RestImage.SetActive(false);

        // Cleared before Init so that no recruit price is read for an owned commander.
        mIsRecruit = false;

        Init(commander);

        // An mParam of 1 is treated as already appointed: only the appointed marker shows, and
        // both appoint and dismissal are hidden.
        if (commander.mParam == 1)
        {
            AlreadyAppoint.SetActive(true);
            AppointButton.SetActive(false);
            DismissalBtn.SetActive(false);
        }
        else
        {
            AlreadyAppoint.SetActive(false);
 		    AppointButton.SetActive(true);
		    DismissalBtn.SetActive(true);
        }
    }

    public void FlushButton()
    {
        // Inactive slots are skipped. Otherwise the same layout as FlushSelfCommander is rebuilt
        // from the commander currently stored under this GUID.
        if (!gameObject.activeSelf)
        {
            return;
        }
        CommanderArchive commander = CommanderOpeater.GetCommanderByGUID(CommanderGUID);
        if (commander.mParam == 1)
        {
            AlreadyAppoint.SetActive(true);
            AppointButton.SetActive(false);
            DismissalBtn.SetActive(false);
        }
        else
        {
            AppointButton.SetActive(true);
            AlreadyAppoint.SetActive(false);
 		    DismissalBtn.SetActive(true);
        }
    }

    // 辞退;
    void DismissalBtnOnClick(GameObject go)
    {
        // If the dismissal window already exists it is reused through Show; otherwise ShowUI
        // creates it with the GUID and this slot's GameObject as arguments.
        GameObject uiobj = UIMgr.GetInstence().GetUIObject(PathConfig.CommanderDelUI);
        if (null == uiobj)
        {
            UIMgr.GetInstence().ShowUI(PathConfig.CommanderDelUI,CommanderGUID,gameObject);
        }
        else
        {
            uiobj.GetComponent<CommanderDelUI>().Show(CommanderGUID, gameObject);
        }
    }

    public void ProcessClick()
    {
        // Closes the verification window before any check, so it is gone even when the dismissal
        // is refused.
        AgainToVerify.CloseVerifyUI();
        CommanderArchive commander = CommanderOpeater.GetCommanderByGUID(CommanderGUID);

        if(commander == null)
        {
            return;
        }

        // 判断是否是主指挥官;
        if (CommanderGUID == Player.CurCommanderGUID)
        {
            // "当前出战指挥官不可遣散";
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorkNotDismissal).mStrContent);
            return;
        }

        // Dismissal returns items to the item bag: one stack for each cost entry above zero plus
        // the table's extra count. With cost {5,0,2} and mCount 1, three free slots are needed.
        int lShipType = 0;
        for (int i = 0; i < commander.mCostItem.Length; ++i)
        {
            if (commander.mCostItem[i] > 0)
                ++lShipType;
        }

        CommanderDelField commanderDelField = Table<CommanderDelField>.GetField(commander.muCommanderType);
        lShipType += commanderDelField.mCount;

        // Refuses with a bag-full tip when the common item bag has fewer free slots than the count
        // worked out above.
        if (ItemOperate.GetPackageSpace((int)UISlotPanel.BagType.Bag_CommonItem) < lShipType)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.BagFull));
            return;
        }

        // Local removal comes first. The server request, the exp resync and the main recruit UI
        // refresh run only if DelCommander returns true.
        if (CommanderOpeater.DelCommander(CommanderGUID))
        {
            //发送辞退指挥官;
            Player.SendMessage(new CSReqOperateCommander() { OpType = (byte)CSReqOperateCommander.OP_COMMANDER.OP_DelCommander, CommnaderGUID = CommanderGUID }, Player.GameSession);
            // 发送删除指挥官经验信息;
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_COMMANDEREEXP);
            ComRecruitMainUI.FlushDelCommander(CommanderGUID);
        }
        
    }

    // 指挥官等级改变通知界面;
    void OnCommanderExpChange(EventArgEx ex)
    {
        // Returns quietly when the commander is gone or LevelText is unset; otherwise only the
        // level label changes.
        CommanderArchive commander = CommanderOpeater.GetCommanderByGUID(CommanderGUID);
        if (commander == null || null == LevelText)
        {
            return;
        }

        LevelText.text = commander.muLevel.ToString();
    }

    // 服务器回复指挥官添加信息;
    void OnCommanderInfo(EventArgEx ex)
    {
        // Refreshes the name and growth bars, but not the level, portrait or price, which stay as
        // Init left them.
        CommanderArchive commander = CommanderOpeater.GetCommanderByGUID(CommanderGUID);
        if (commander == null)
        {
            return;
        }

        CommanderField field = Table<CommanderField>.GetField(commander.muCommanderType);
        if (field == null)
        {
            return;
        }

        CommanderField fieldCmd = Table<CommanderField>.GetField(commander.muCommanderType);
        // 名字;
        NameText.text = fieldCmd.mCommanderName;
        // 士气;
        AttackGrowth.sliderValue = (float)commander.mAttackGrowth / (float)fieldCmd.mMaxAttactGrowth;
        // 物防;
        DefenceGrowth.sliderValue = (float)commander.mDefGrowth / (float)fieldCmd.mMaxDefenceGrowth;
        // 护盾;
        ShieldGrowth.sliderValue = (float)commander.mShieldGrowth / (float)fieldCmd.mMaxShieldGrowth;
        // 航速;
        CommandGrowth.sliderValue = (float)commander.mCommandGrowth / (float)fieldCmd.mMaxCommandGrowth;
    }
}
