/*
 * Shows a grid of talent slots and lets the player switch between several saved talent layouts.
 * Start copies the player's talents into TalentOperator's working data, builds the slot and
 * drag-line objects, fills them, then loads or recalculates the saved layouts. Start also greys
 * the layout buttons past the VIP switch count. Use sends the working data to the server and saves
 * it; switching copies a saved layout in, sends it and redraws. Layouts are kept per player in a
 * text file: a version line, then each layout's slot IDs, one per line. mLoadFinish,
 * mTipLoadFinish and the static mbOperate block clicks while loading or busy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// FileName：TalentMainUI.cs
/// Description：  打开杀意呗系统入口
/// </summary>
public class TalentMainUI : MonoBehaviour 
{
    public GameObject Template;		   //技能节点
    public GameObject DragTamplate; 	 //包含连线的拖拽节点
    public GameObject ParentObj;		  //用于拖拽的节点
    public GameObject CloseBtn;		   //关闭按钮
    public GameObject UseBtn;		    //使用杀意呗按钮
    public GameObject ResetBtn;		  //重置杀意呗按钮
    public GameObject SkillTip;		  //提示界面节点
    public UILabel SkillPoint;	   //残存技能点
    public UILabel CurSkillPoint;	//当前已经修炼技能点  xx(x10)

    /// <summary>
    /// Must hold at least TALENT_COL × TALENT_ROW positions; Init reads one per slot.
    /// </summary>
    public Vector3[] TemplatePos;

    #region Config
    /// <summary>
    /// Start binds the first four buttons. A button's place in this array is the layout index used
    /// by switching and by the save file.
    /// </summary>
    public GameObject[] uiTalentCinfigList;
    public int DragHight = 164;			//拖拽线条的行高
    /// <summary>
    /// Init creates this many drag rows, each DragHight apart: row i sits at y = -i × 164, so with
    /// 40 rows the last is at -6396.
    /// </summary>
    public int MaxLine = 40;
    #endregion

    /// <summary>
    /// Time of the last accepted layout click; CheckClickTime compares against it.
    /// </summary>
    private float mLastMuitiClickTime = 0;
    
    private bool mTipLoadFinish = true;
    private bool mLoadFinish = true;
    
    private int mCurSelect;
    private List<GameObject> mSkillObj = new List<GameObject>();
    /// <summary>
    /// Static, so it is shared by every instance and keeps its value after the UI closes.
    /// </summary>
    public static bool mbOperate = true;
    /// <summary>
    /// Written as the save file's first line; a file with any other value is discarded by
    /// LoadTalent.
    /// </summary>
    private int mTalentVersion = 20140918;

    //init
    void Start () 
    {
        BlinkTipCollect.bToggleTalent = false;

        UIEventListener.Get(CloseBtn).onClick = CloseBtnOnClick;
        UIEventListener.Get(ResetBtn).onClick = ResetBtnOnClick;
        UIEventListener.Get(UseBtn).onClick = UseBtnOnClick;

        UIEventListener.Get(uiTalentCinfigList[0]).onClick = LoadTalentBtnOnClick;
        UIEventListener.Get(uiTalentCinfigList[1]).onClick = LoadTalentBtnOnClick;
        UIEventListener.Get(uiTalentCinfigList[2]).onClick = LoadTalentBtnOnClick;
        UIEventListener.Get(uiTalentCinfigList[3]).onClick = LoadTalentBtnOnClick;
		
        // Must run before Init and FlushShow, which read TalentOperator's working data.
        TalentOperator.PlayerTalentToTemp();
		
        // The selected layout starts as the stored current index.
        mCurSelect = Player.PlayerBase.GetPlayerMD(GameMD.MD_CURRENT_TANELT_INDEX);

        Init();
        FlushShow();
        // Runs after FlushShow because it parses the SkillPoint and CurSkillPoint labels that
        // FlushShow fills.
        ReadTalentSwitchConfig();

        VipInfoField vipinfo = Table<VipInfoField>.GetField((int)(Player.GetVIPLevel()));
        int iCount = vipinfo.mTalentSwitchCount;
        if (iCount <= 0)
        {
            // A count of 0 or less counts as 1, so the first button is never greyed. With a count
            // of 2 and four buttons, buttons 2 and 3 are greyed.
            iCount = 1;
        }
        for (int i = iCount; i < uiTalentCinfigList.Length; ++i)
        {
            GameTool.SetImgGray(uiTalentCinfigList[i].GetComponentInChildren<UISprite>(), true);
        }
    }

    void OnEnable()
    {
        // Input is held while the panel is open and restored in OnDisable, which also hides the
        // verify UI.
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
        UIMgr.GetInstence().HideUI(PathConfig.AgaigVerifyUIDir);
    }

    //flush data
    private void FlushShow()
    {
        TalentField data = null;
        // The learned-point total is built up through the label text itself.
        CurSkillPoint.text = "0";
        for (int i = 0; i < (int)TTALENT_TYPE.TALENT_COL * (int)TTALENT_TYPE.TALENT_ROW; i++)
        {
            int SkillID = TalentOperator.OpTalentData.GetSkillID(i);
            if (SkillID <= 0 || SkillID == 0xFFFF) 
            {
                continue;
            }
            data = Table<TalentField>.GetField((int)SkillID);
            SetSlotInfo(data.mSlot, SkillID, true);
            // Each learned skill adds SkillID % 100; e.g. IDs 1203 and 2105 give 3 + 5 = 8.
            CurSkillPoint.text = (int.Parse(CurSkillPoint.text) + SkillID % 100).ToString();
        }
		
        // These run after the learned skills. SetSlotInfo only fills a slot whose GetSkillID is 0,
        // so they reach only slots still reporting 0.
        foreach (TalentField item in Table<TalentField>.GetElemAt())
        {
            if (item.mIsInitSkill == 1)
            {
                SetSlotInfo(item.mSlot, item.mSkillID, false);
            }
        }

        ParentObj.GetComponent<UIDraggablePanel>().ResetPosition();
        SkillPoint.text = TalentOperator.CurTalentPoint.ToString();
        // Each call adds a new loader; until OnLoadFinish runs, reset and layout clicks are
        // ignored.
        PanelLoader Loader = gameObject.AddComponent<PanelLoader>();
        Loader.onCallback = OnLoadFinish;
        mLoadFinish = false;
    }

    /// <summary>
    /// Same walk as FlushShow, but it updates slots through UpDateInfo and adds no loader, so
    /// mLoadFinish is left as it is.
    /// </summary>
    private void FlushShowEx()
    {
        TalentField data = null;
        CurSkillPoint.text = "0";
		
        for (int i = 0; i < (int)TTALENT_TYPE.TALENT_COL * (int)TTALENT_TYPE.TALENT_ROW; i++)
        {
            int SkillID = TalentOperator.OpTalentData.GetSkillID(i);
            if (SkillID <= 0 || SkillID == 0xFFFF) 
            {
                continue;
            }
            data = Table<TalentField>.GetField((int)SkillID);
            FlushSlotInfo(data.mSlot, SkillID, true);
            CurSkillPoint.text = (int.Parse(CurSkillPoint.text) + SkillID % 100).ToString();
        }
		
        foreach (TalentField item in Table<TalentField>.GetElemAt())
        {
            if (item.mIsInitSkill == 1)
            {
                FlushSlotInfo(item.mSlot, item.mSkillID, false);
            }
        }
		
        ParentObj.GetComponent<UIDraggablePanel>().ResetPosition();
        SkillPoint.text = TalentOperator.CurTalentPoint.ToString();
    }
	
    //set skill into slot
    private void SetSlotInfo(int nSlot, int nSkillID, bool IsExist)
    {
        //如果节点存在并且技能不存在节点则不更新 
        GameObject parent = mSkillObj[nSlot];
        // nSlot must be a valid index into mSkillObj, which Init fills in slot order.
        parent.SetActive(true);
        TalentSlot slot = parent.GetComponent<TalentSlot>();
        if (slot.GetSkillID() == 0)
        {	
            slot.Show((ushort)nSkillID, IsExist);
        }
    }

    private void FlushSlotInfo(int nSlot, int nSkillID, bool IsExist)
    {
        //如果节点存在并且技能不存在节点则不更新 
        GameObject parent = mSkillObj[nSlot];
        if (!parent.activeSelf)
        {
            parent.SetActive (true);
        }
        TalentSlot slot = parent.GetComponent<TalentSlot>();
        if (slot.GetSkillID() == 0)
        {	
            slot.UpDateInfo((ushort)nSkillID, IsExist);
        }
    }

    public void ShowTalentTip(int nID)
    {
        // Ignored while a tip loader is still pending.
        if (!mTipLoadFinish)
        {
            return;
        }
        SkillTip.SetActive(true);
        SkillTip.GetComponent<TalentTip>().Show(nID);
        // A loader is added only if none exists. If FlushShow's loader is still attached,
        // mTipLoadFinish stays true.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            PanelLoader Loader = gameObject.AddComponent<PanelLoader>();
            Loader.onCallback = OnTipLoadFinishCallBack;
            mTipLoadFinish = false;
        }
    }

    private void ReadTalentSwitchConfig()
    {
        // If the list already exists from an earlier opening, only each layout's free points are
        // redone: all points minus used. E.g. labels 12 and 8 with 15 used leave 5.
        if (null != TalentOperator.mTalentTempDataList)
        {
            for (int i = 0; i < TalentOperator.mTalentTempDataList.Count; ++i)
            {
                uint uAllTalentPoint = uint.Parse(SkillPoint.text)+ uint.Parse(CurSkillPoint.text);
                uint uUseTalentPoint = TalentOperator.GetUseTalentPoint(TalentOperator.mTalentTempDataList[i].mArchive);
                TalentOperator.mTalentTempDataList[i].mTalentPoint = uAllTalentPoint - uUseTalentPoint;
            }

            return;
        }
        
        // One entry per layout button; LoadTalent then fills them from the file or from the
        // player.
        TalentOperator.mTalentTempDataList = new List<TalentTempData>();//一次使用玩，关掉UI 可以删除掉
        for (int i = 0; i < uiTalentCinfigList.Length; ++i)
        {
            TalentOperator.mTalentTempDataList.Add(new TalentTempData());
        }
        //查看文档
        LoadTalent(TalentOperator.mTalentTempDataList);
    }

    //init
    private void Init()
    {
        // Slot objects are added in slot order so that mSkillObj[slot] finds the right one.
        for (int i = 0; i < (int)TTALENT_TYPE.TALENT_COL * (int)TTALENT_TYPE.TALENT_ROW; ++i)
        {
            GameObject obj = NGUITools.AddChild(ParentObj, Template);
            Transform tmp = obj.transform;
            tmp.localPosition = new Vector3(TemplatePos[i].x, TemplatePos[i].y, TemplatePos[i].z);
            mSkillObj.Add(obj);
        }
        //拖拽节点是用于拖拽的，这个没有实质的意义，用下面那个有实质的意义的
        for (int i = 0; i < MaxLine; ++i)
        {
            GameObject obj = NGUITools.AddChild(ParentObj, DragTamplate);
            obj.SetActive(true);
            Transform tmp = obj.transform;
            tmp.localPosition = new Vector3(0, -i * DragHight, 0);
        }

        // The current layout's button is disabled to mark it as selected; null entries are
        // skipped.
        int index = Player.PlayerBase.GetPlayerMD(GameMD.MD_CURRENT_TANELT_INDEX );
        for (int i=0;i<uiTalentCinfigList.Length;++i )
        {
            if (null == uiTalentCinfigList[i])
            {
                continue;
            }
            UIImageButton imgBtn = uiTalentCinfigList[i].GetComponent<UIImageButton>();

            if (null != imgBtn)
            {
                if (i == index )
                {
                    imgBtn.Enable(false);
                }
                else
                {
                    imgBtn.Enable(true);
                }
            }
        }
    }

    //close
    private void CloseBtnOnClick(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.TalentUIPath);
    }


    public void FlushTalentPoint()
    {
        LvupFlush();
    }
    /// <summary>
    /// Clears every slot so that FlushShowEx fills them from empty.
    /// </summary>
    private void Clean()
    {
        foreach (GameObject obj in mSkillObj)
        {
            obj.GetComponent<TalentSlot>().Clear();
        }
    }


    //用于重置杀意呗
    private void ResetBtnOnClick(GameObject go)
    {
        if (!mbOperate)
            return;
        if (!mLoadFinish)
            return;
        // With no points spent, only a message is shown. Otherwise a token cost is charged through
        // a currency command, with ResetTalent as its callback.
        if ( TalentOperator.GetUseTalentPoint(TalentOperator.OpTalentDataTemp) <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.NotTalentReset));
        }
        else
        {
            uint iCost = GameConfigField.GetValue(GameConfigKeys.ResetTalentCost);
            CommonCurrencyCmd cmd = new CommonCurrencyCmd();
            cmd.SetType(CurrencyLogicType.CULOGIC_RESET_TALENT);
            cmd.AddCost(CurrencyType.TOKEN,iCost);
            cmd.SetArgs(ResetTalent,null);
            cmd.SetIsNormalShow(true);
            CurrencyExProxy.UseCurrency(cmd);
        }
    }

    //选择杀意呗
    private void LoadTalentBtnOnClick(GameObject go)
    {
        if (!mLoadFinish)
            return;
        if (!mbOperate)
            return;
        if (!CheckClickTime())
            return;
		
        // A button not found in the array leaves index at 0.
        int index = 0;
		
        for (int i=0;i<uiTalentCinfigList.Length;i++ )
        {
            if (uiTalentCinfigList[i] == go)
            {
                index = i;
                break;
            }
        }

        // Layout 0 is always allowed. Layout index N needs a VIP switch count above N, as Start greys the rest.
        if (index > 0)
        {
            int viplevel = Player.GetVIPLevel();
            VipInfoField vipinfo = Table<VipInfoField>.GetField(viplevel);
            int iCount = vipinfo.mTalentSwitchCount;
            if (index >= iCount)
            {
                // Falls back to 10 when no VIP row allows enough layouts. Otherwise it takes the
                // first row, in table order, whose count exceeds index; e.g. for index 2 with
                // counts 1, 1, 3, it is the third row's level.
                int viplevelNeed = 10;
                foreach (VipInfoField item in Table<VipInfoField>.GetElemAt())
                {
                    if (item.mTalentSwitchCount > index)
                    {
                        viplevelNeed = item.miVipLv;
                        break;
                    }
                }
                CommonTip.PushMsg(STRDIC_TYPE.TalentSwitchNeedVipLevel, viplevelNeed, index);
                mbOperate = true;
                return;
            }

        }

        // Disables the chosen button and enables the rest, the same marking Init applies.
        for (int i = 0; i < uiTalentCinfigList.Length; ++i)
        {
            if (uiTalentCinfigList[i] == go)
            {
                uiTalentCinfigList[i].GetComponent<UIImageButton>().Enable(false);
            }
            else
            {
                uiTalentCinfigList[i].GetComponent<UIImageButton>().Enable(true);
            }
        }

        LoadTalentBtnOnClickCommon(index);
    }
	
    private void LoadTalentBtnOnClickCommon(int nIndex)
    {
        // While false, reset and switch clicks are refused until the switch ends.
        mbOperate = false;
        //1.保存当前选中的杀意呗配置	SetTalentSwitch （nIndex）
        SetTalentSwitch(nIndex);
        // The switched layout becomes the player's, and the server is told of it.
        Player.SendMessage(new CGTalentSwitch() { TalentChangeArchive = TalentOperator.OpTalentData, TalentPoint = (ushort)TalentOperator.CurTalentPoint, TalentIndex = (byte)nIndex });
        TalentOperator.TempTalentToPlayer();
        Player.PlayerBase.SetPlayerMD(GameMD.MD_CURRENT_TANELT_INDEX, nIndex);
        //2.重置UI
        Clean();
        //3.加载选中的杀意呗配置
        FlushShowEx();
        mbOperate = true;
    }
	
    /// <summary>
    /// Shows the error message, then resets with no currency command, keeping mbOperate false
    /// during the reset.
    /// </summary>
    public void ErrorResetTalent()
    {
        mbOperate = false;
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TalentSwitchErrorReset));
        ResetTalent(null);
        mbOperate = true;
    }
	
    private void ResetTalent(CommonCurrencyCmd cmd)
    {
        // Only on success does it send the reset for mCurSelect, restore the stored index, redraw
        // and save. The verify UI is closed either way.
        if (TalentOperator.ResetTalent())
        {
            Player.SendMessage(new CGTalentLvUp() { OperaType = (byte)(1), TalentIndex = (byte)mCurSelect});
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_TALENT_RESET);
            Player.PlayerBase.SetPlayerMD(GameMD.MD_CURRENT_TANELT_INDEX,mCurSelect);
            Clean();
            FlushShowEx();
            SaveCurTalent();
        }
        AgainToVerify.CloseVerifyUI();
	
    }

    //刷新杀意呗点数
    private void LvupFlush()
    {
        // Redraws without clearing slots. Learned skills go through Flush, and initial skills are
        // refreshed only where the slot still holds that same ID.
        TalentField data = null;
		
        CurSkillPoint.text =  "0";
        //刷新已经修炼技能点
        for (int i = 0; i < (int)TTALENT_TYPE.TALENT_COL * (int)TTALENT_TYPE.TALENT_ROW; i++)
        {
            int SkillID = TalentOperator.OpTalentData.GetSkillID(i);
            if (SkillID <= 0 || SkillID == 0xFFFF) 
            {
                continue;
            }
            data = Table<TalentField>.GetField((int)SkillID);
            GameObject obj = mSkillObj[data.mSlot];
            obj.GetComponent<TalentSlot>().Flush ((ushort)SkillID,true);
            CurSkillPoint.text = (int.Parse(CurSkillPoint.text) + SkillID % 100).ToString ();
        }
		
        //刷新入口技能
        foreach (TalentField item in Table<TalentField>.GetElemAt())
        {
            if (item.mIsInitSkill == 1)
            {
                GameObject obj = mSkillObj[item.mSlot];
                TalentSlot slot = obj.GetComponent<TalentSlot> ();
                if (slot.GetSkillID() == item.mSkillID)
                    slot.FlusSprite((ushort)item.mSkillID);
            }
        }
		
        SkillPoint.text = TalentOperator.CurTalentPoint.ToString ();
    }
	
    private void OnTipLoadFinishCallBack()
    {
        mTipLoadFinish = true;
    }
	
    private void OnLoadFinish()
    {
        mLoadFinish = true;
    }

    //================================NEW=================================

    private void SaveCurTalent()
    {
        // One file per player GUID under the application data path.
        string sPathFile = GameConfig.ApplicationDataPath + "/Talent_" + Player.PlayerBase.muGUID  + ".txt";
        if (System.IO.File.Exists(sPathFile))
            System.IO.File.Delete(sPathFile);

        // Stores the current working data into its layout entry first, so the file includes it.
        SaveTalentTmp (mCurSelect);

        System.IO.StreamWriter sw = new System.IO.StreamWriter(sPathFile);
        // With N slots and L layouts the file has 1 + L × N lines, layouts in list order.
        sw.WriteLine(mTalentVersion);
        foreach (TalentTempData tempdata in TalentOperator.mTalentTempDataList)
        {
            for (int i = 0; i < (int)TTALENT_TYPE.TALENT_COL * (int)TTALENT_TYPE.TALENT_ROW; i++) 
            {
                sw.WriteLine((int)tempdata.mArchive.mSkillID[i]);
            }
        }
        sw.Flush ();
        sw.Close ();
    }
	
    private void SaveTalentTmp(int nCurTalentIndex)
    {
        TalentOperator.OpTalentData.CopyTo (TalentOperator.mTalentTempDataList[nCurTalentIndex].mArchive);
        TalentOperator.OpTalentData.CopyTo (TalentOperator.OpTalentDataTemp);
        TalentOperator.mTalentTempDataList[nCurTalentIndex].mTalentPoint = TalentOperator.CurTalentPoint;
    }
	
    private bool LoadTalent(List<TalentTempData> tmpDataList)
    {
        //是否存在
        string sPathFile = GameConfig.ApplicationDataPath + "/Talent_" + Player.PlayerBase.muGUID  + ".txt";
        // With no file, every layout starts as a copy of the player's archive and points.
        if (!System.IO.File.Exists(sPathFile))
        {
            //复制
            foreach (TalentTempData tempdata in tmpDataList)
            {
                Player.PlayerBase.mTalentArchive.CopyTo (tempdata.mArchive);
                tempdata.mTalentPoint = Player.PlayerBase.mTalentPoint;
            }
            return true;
        }

        System.IO.StreamReader sr = new System.IO.StreamReader (sPathFile);

        // The first line must parse as an int; on a version mismatch every layout falls back to
        // the player's archive.
        int nFileTalentVersion = int.Parse (sr.ReadLine());
        if (mTalentVersion != nFileTalentVersion)
        {
            foreach (TalentTempData tempdata in tmpDataList)
            {
                Player.PlayerBase.mTalentArchive.CopyTo (tempdata.mArchive);
                tempdata.mTalentPoint = Player.PlayerBase.mTalentPoint; 
            }

            int viplevel = Player.GetVIPLevel();
            VipInfoField vipinfo = Table<VipInfoField>.GetField(viplevel);
            int iCount = vipinfo.mTalentSwitchCount;
            // Warns each player whose VIP row gives layouts, since the saved layouts are lost.
            if (iCount > 0)
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TalentSwitchErrorReset));
            }
        }
        else
        {
            foreach (TalentTempData tempdata in tmpDataList)
            {
                for (int i = 0; i < (int)TTALENT_TYPE.TALENT_COL * (int)TTALENT_TYPE.TALENT_ROW; i++) 
                {
                    // IDs are read in the order SaveCurTalent wrote them, so the file must have
                    // every line.
                    ushort SkillID = ushort.Parse(sr.ReadLine());
                    tempdata.mArchive.mSkillID[i] = SkillID;
                }

                // Free points come from the labels, not the file, so the labels must already be
                // filled.
                uint uAllTalentPoint = uint.Parse(SkillPoint.text)+ uint.Parse(CurSkillPoint.text);
                uint uUseTalentPoint = TalentOperator.GetUseTalentPoint(tempdata.mArchive);
                tempdata.mTalentPoint = uAllTalentPoint - uUseTalentPoint;
            }
        }
        sr.Close ();
        return true;
    }
	
    private void SetTalentSwitch(int nIndex)
    {
        // Returns on a missing list or entry, leaving the working data and mCurSelect unchanged.
        if (null == TalentOperator.mTalentTempDataList)
            return;
        TalentTempData tempdata = TalentOperator.mTalentTempDataList[nIndex];
        if (null == tempdata)
            return;
        tempdata.mArchive.CopyTo (TalentOperator.OpTalentData);
        tempdata.mArchive.CopyTo (TalentOperator.OpTalentDataTemp);
        TalentOperator.CurTalentPoint = tempdata.mTalentPoint;
        mCurSelect = nIndex;
    }
	
    private bool CheckClickTime()
    {
        float lastMuitiClickTime = Time.time;
        // Accepts only more than one second after the last accepted click; refused clicks do not
        // move the mark. Accepted at 10.0, 10.8 is refused, 11.2 accepted.
        if (lastMuitiClickTime - mLastMuitiClickTime > 1f)
        {
            mLastMuitiClickTime = lastMuitiClickTime;
            return true;
        }
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ApmHotHigt));
        return false;
    }
	
    //保存杀意呗配置
    private void UseBtnOnClick(GameObject go)
    {
        // Sends OperaType 0, where ResetTalent sends 1, with the working data and points for
        // mCurSelect.
        Player.SendMessage(new CGTalentLvUp() { Talent = TalentOperator.OpTalentData, OperaType = (byte)(0), CurTalentPoint = (ushort)(TalentOperator.CurTalentPoint), TalentIndex = (byte) mCurSelect});
        TalentOperator.TempTalentToPlayer();
        Player.PlayerBase.SetPlayerMD(GameMD.MD_CURRENT_TANELT_INDEX,mCurSelect);
        mbOperate = false;
        SaveCurTalent();
        mbOperate = true;
		
        Player.PlayerEvent(PLAYER_EVENT.EVENT_TALENT_LEVELlUP, 35, 1, 1);     
        CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TalentUseSucc));       
        // Redraws slots and point labels from the data just applied.
        FlushTalentPoint();
    }
}
