/*
 * Shows one talent on the talent screen: its icon, a level label, and plus and minus buttons that
 * raise or lower it in TalentOperator's working archive. Show and UpDateInfo call Flush and then
 * FlusSprite. FlusSprite runs last, so its level-gated settings for the plus button win.
 */
using UnityEngine;

public class TalentSlot : MonoBehaviour {

    /// <summary>
    /// 背景
    /// </summary>
    public UISprite LevelupBackSprite;
    /// <summary>
    /// 天赋按钮
    /// </summary>
    public UISprite LvDownBtnSprite;
    /// <summary>
    /// 等级
    /// </summary>
    public UILabel Level;
    public UISprite SkillIcon;

    public GameObject LvUpBtn;
    public GameObject LvDownBtn;


    private ushort SkillID
    {
        get { return mSkillID; }
    }
    
    /// <summary>
    /// Public so the current ID can be set from outside; Flush and FlusSprite overwrite it with
    /// each ID they are given.
    /// </summary>
    public ushort mSkillID = 0;
    void Start()
    {
        UIEventListener.Get(LvUpBtn).onClick = LvUpBtnOnClick;
        UIEventListener.Get(LvDownBtn).onClick = LvDownBtnOnClick;
	}
    public ushort GetSkillID()
    {
        return SkillID;
    }
    /// <summary>
    /// Sets the icon from the talent's atlas and sprite, then refreshes the label and the buttons.
    /// </summary>
    public void Show(ushort uSkillID,bool IsExist)
    {
        //取出初始技能ID和最大等级
        TalentField tfNext = Table<TalentField>.GetField(uSkillID);
        UIResHelper.SetSpriteImg(SkillIcon, tfNext.mAtlas, tfNext.mImage);
        Flush(uSkillID, IsExist);
        FlusSprite(uSkillID);
    }
    /// <summary>
    /// 根据纯数据

    /// </summary>
    /// <param name="uSkillID"></param>
    public void Flush(ushort uSkillID,bool IsExist)
    {
        //判断是否满级
        mSkillID = uSkillID;
        // Labels read level/max from the ID's last two digits, for example 1203 with max 5 shows
        // "3/5". The text is yellow at max level, green below it, and red with 0 when IsExist is
        // false.
        TalentField tfNext = Table<TalentField>.GetField(uSkillID);
        if (tfNext.mSkillID % 100 >= tfNext.mMaxLevel)
        {
            Level.color = GameTool.StringToColor("FFFF00");
        }
        else
        {
            Level.color = GameTool.StringToColor("00FF00");
        }
        if (IsExist)
        {
            Level.text = (tfNext.mSkillID % 100).ToString() + "/" + tfNext.mMaxLevel;
        }else{
            Level.color = GameTool.StringToColor("FF4444");
            Level.text = "0/" + tfNext.mMaxLevel;
        }

        //修改减号按钮状态
        bool btemp = TalentOperator.CheckAddSkill((int)uSkillID);
        // The minus button is greyed and unclickable unless CheckAddSkill finds a level added in
        // this session.
        GameTool.SetImgGray(LvDownBtnSprite, !btemp);
        LvDownBtn.GetComponent<BoxCollider>().enabled = btemp;

        //修改加号按钮状态
        btemp = !(tfNext.mSkillID % 100 == tfNext.mMaxLevel);
        // The plus button is disabled only at exactly max level here; FlusSprite then also checks
        // the player's level.
        GameTool.SetImgGray( LevelupBackSprite, !btemp);
        LvUpBtn.GetComponent<BoxCollider>().enabled = btemp;
    }
    //根据等级改变图标状态
    public void FlusSprite(ushort uSkillID)
    {
        // Below the active level, the icon and both buttons are greyed and disabled. Otherwise the
        // minus button again follows CheckAddSkill.
        mSkillID = uSkillID;
        TalentField tfNext = Table<TalentField>.GetField(uSkillID);
        bool btemp = false;
        if(Player.PlayerBase.muLevel >= tfNext.mActiveLevel){

            GameTool.SetImgGray(LevelupBackSprite, false);
            LvUpBtn.GetComponent<BoxCollider>().enabled = true;

            GameTool.SetImgGray(SkillIcon, false);
            btemp = TalentOperator.CheckAddSkill((int)uSkillID);
            GameTool.SetImgGray(LvDownBtnSprite, !btemp);
            LvDownBtn.GetComponent<BoxCollider>().enabled = btemp;
        }else{
            //需要激活等级
            GameTool.SetImgGray(LevelupBackSprite, true);
            LvUpBtn.GetComponent<BoxCollider>().enabled = false;
            
            GameTool.SetImgGray(SkillIcon, true);
            GameTool.SetImgGray(LvDownBtnSprite, true);
            LvDownBtn.GetComponent<BoxCollider>().enabled = false;
        }
        //修改加号按钮状态
        btemp = !(tfNext.mSkillID % 100 == tfNext.mMaxLevel) && Player.PlayerBase.muLevel >= tfNext.mActiveLevel;
        // Final plus-button state: below max level and the player's level at or above the talent's
        // active level.
        GameTool.SetImgGray(LevelupBackSprite, !btemp);
        LvUpBtn.GetComponent<BoxCollider>().enabled = btemp;
    }
    public void UpDateInfo(ushort uSkillID,bool IsExist)
    {
        Flush(uSkillID,IsExist);
        FlusSprite(uSkillID);
    }
    /// <summary>
    /// 点击增加等级
    /// </summary>

    void LvUpBtnOnClick(GameObject go)
    {
        // Clicks are ignored while the main UI's operate flag is off.
        if (!TalentMainUI.mbOperate)
        {
            return;
        }
        if (TalentOperator.CurTalentPoint <= 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TalentNotPoint));
            return;
        }
        // An unheld slot tries its own ID as the first level; a held one tries the table's next
        // ID.
        ushort uSkillID = 0;
        TalentField tfNow = Table<TalentField>.GetField(mSkillID);
        if (TalentOperator.CheckHaveSkill(mSkillID) == -1)
        {
            //尚未接收过，显示初始
            uSkillID = mSkillID;
        }else{
            //取出下一个天赋ID
            uSkillID = (ushort)(tfNow.mNextSkillID);
        }
        // 65535 is what a next ID of -1 becomes after the ushort cast; it is treated as already at
        // max level.
        if(uSkillID == 65535){
            //满级，提示
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TalentFull));
            return;
        }
        //升级逻辑
        if (TalentOperator.TalentLvUp(mSkillID, uSkillID))
        {
            //升级成功，页面修改，显示新的技能

            GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.TalentUIPath);
            // On success only the main UI's point display is refreshed here.
            obj.GetComponent<TalentMainUI>().FlushTalentPoint();
        }
    }

    //点击技能，显示天赋说明详细
    void OnClick()
    {
        // Clicking the slot itself opens the talent tip, if the main UI is loaded.
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.TalentUIPath);
        if (null != obj)
        {
            obj.GetComponent<TalentMainUI>().ShowTalentTip(mSkillID);
        }
    }

    /// <summary>
    /// Resets only the stored ID; labels and buttons keep their current state.
    /// </summary>
    public void Clear()
    {
        mSkillID = 0;
    }

    void LvDownBtnOnClick(GameObject go)
    {
        if (!TalentMainUI.mbOperate)
        {
            return;
        }
        //显示当前天赋数据项
        TalentField tfNow = Table<TalentField>.GetField(mSkillID);
        //取出上一个天赋ID
        if(TalentOperator.CheckHaveSkill(mSkillID) < 0)
        {
            CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.TalentNotLearn));
            return;
        }
        //降级逻辑
        if (TalentOperator.TalentLvDown(mSkillID))
        {
            // The server is told only after the local level-down has succeeded.
            Player.SendMessage(new CGTalentLvDown() { TalentID = mSkillID });
            GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.TalentUIPath);
            obj.GetComponent<TalentMainUI>().FlushTalentPoint();
            // With no previous ID, the talent has dropped to unlearned, so the label shows 0/max.
            if (tfNow.mLastSkillID <= 0)
            {
                Flush((ushort)mSkillID,false);
            }
            else
            {
                Flush((ushort)mSkillID,true);
            }
        }
    }
}
