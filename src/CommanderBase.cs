/*
 * Drives a commander's stats panel. Flush fills the attack, defence, shield and command labels,
 * one growth slider per attribute, and the level or max-level block, using the commander archive
 * and its table rows. Start wires the level-up, upgrade and four grow buttons, and enables alpha
 * tweens when CommanderOpeater reports that a level-up or upgrade is available. A level-up runs
 * locally through CommanderOpeater, then informs the server and refreshes through FlushEx; upgrade
 * and grow clicks hand off to other views. OnCommanderInfo events repaint the stat part again;
 * CommanderGrowLvUpUI fires one after a grow level-up.
 */
using UnityEngine;

public class CommanderBase : MonoBehaviour
{
    public GameObject AttackGrowth;
	public GameObject DefenceGrowth;
	public GameObject ShieldGrowth;
	public GameObject CommandGrowth;
	public GameObject LevelUpBtn;
	public GameObject UpGrageBtn;
	public UILabel NeedExp;
	public UILabel Attack;
    public UILabel Defence;
	public UILabel Shield;
	public UILabel Command;
    public UILabel NeedBuildLv;
	public GameObject MaxLevel;
    public GameObject MaxLvNotGradeLv;
	public GameObject LevelInfo;

	public CommanderMainUI MainUI;

	public TweenAlpha mLevelUpBtnAlpha;
	public TweenAlpha mUpGrageBtnAlpha;

	public GameObject GrowLvUpBtnRoot;
	/// <summary>
	/// Grow buttons are in attribute order: index 0 attack, 1 defence, 2 shield, 3 command. Flush,
	/// OnCommanderInfo and OnGrowLvBtnClick all rely on this order.
	/// </summary>
	public GameObject[] GrowLvUpBtn;

   // Use this for initialization
    void Start()
    {
		UIEventListener.Get(LevelUpBtn).onClick = LevelUpBtnOnClick;
		UIEventListener.Get(UpGrageBtn).onClick = UpGradeBtnOnClick;
		
		// The level-up and upgrade click handlers reset alpha to 1 and disable these tweens again.
		if(CommanderOpeater.CheckIsLevelUp(MainUI.CommanderGUID))
		{
			mLevelUpBtnAlpha.enabled = true;
		}
		
		if(CommanderOpeater.CheckIsUpGrade(MainUI.CommanderGUID))
		{
			mUpGrageBtnAlpha.enabled = true;
		}

		foreach(GameObject btn in GrowLvUpBtn)
		{
			UIEventListener.Get(btn).onClick = OnGrowLvBtnClick;
		}
	}

	void OnEnable()
	{
		EventMgr.RegisterEvent(EventEnum.OnCommanderUpGradeSuc, OnCommanderUpGradeSuc);
		EventMgr.RegisterEvent(EventEnum.OnCommanderInfo, OnCommanderInfo);
	}

	void OnDestroy()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnCommanderUpGradeSuc, OnCommanderUpGradeSuc);
		EventMgr.UnRegisterEvent(EventEnum.OnCommanderInfo, OnCommanderInfo);
	}

	public void Flush(long uGUID)
	{
		CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(uGUID);
		if (cmd == null)
		{
			return ;
		}
	
		// Commander types without a grow level-up table row get the whole grow button group
		// hidden.
		if(!Table<CmdGrowLvUpField>.IsHaveField((int)cmd.muCommanderType))
		{
			GrowLvUpBtnRoot.SetActive(false);
		}

		CommanderField field = Table<CommanderField>.GetField(cmd.muCommanderType);
		if(field == null)
		{
			return ;
		}
		Attack.text = cmd.mAttack.ToString();
		Defence.text = cmd.mDefence.ToString();
		Shield.text = cmd.mShield.ToString();
		Command.text = (cmd.mCommand/10).ToString();


		// Each slider shows current growth over the table maximum, e.g. 30 of 60 gives 0.5.
		// Reaching the maximum exactly hides that attribute's grow button.
		AttackGrowth.GetComponent<UISlider>().sliderValue = (float)cmd.mAttackGrowth/(float)field.mMaxAttactGrowth;
		if(cmd.mAttackGrowth == field.mMaxAttactGrowth)
		{
			GrowLvUpBtn[0].SetActive(false);
		}

		DefenceGrowth.GetComponent<UISlider>().sliderValue = (float)cmd.mDefGrowth/(float)field.mMaxDefenceGrowth;
		if(cmd.mDefGrowth == field.mMaxDefenceGrowth)
		{
			GrowLvUpBtn[1].SetActive(false);
		}

		ShieldGrowth.GetComponent<UISlider>().sliderValue = (float)cmd.mShieldGrowth/(float)field.mMaxShieldGrowth;
		if(cmd.mShieldGrowth == field.mMaxShieldGrowth)
		{
			GrowLvUpBtn[2].SetActive(false);
		}



		CommandGrowth.GetComponent<UISlider>().sliderValue = (float)cmd.mCommandGrowth/(float)field.mMaxCommandGrowth;
        if (cmd.mCommandGrowth == field.mMaxCommandGrowth)
		{
			GrowLvUpBtn[3].SetActive(false);
		}

	    // A level row with no positive experience requirement marks the top level. The panel then
	    // shows MaxLevel when the upgrade level is 3 or more, or MaxLvNotGradeLv otherwise, and
	    // hides the experience info.
	    CommanderLevelField lvField = Table<CommanderLevelField>.GetField((int)cmd.muLevel);
        if (lvField.mExp <= 0) 
        {
            if (cmd.mUpGradeLv >= 3)
            {
                MaxLevel.SetActive(true);
                MaxLvNotGradeLv.SetActive(false);
            }
            else 
            {
                MaxLevel.SetActive(false);
                MaxLvNotGradeLv.SetActive(true);
            }

            LevelInfo.SetActive(false);
        }
        else
        {
            LevelInfo.SetActive(true);
            MaxLevel.SetActive(false);
            MaxLvNotGradeLv.SetActive(false);
        
            NeedExp.text = lvField.mExp.ToString();
            // NeedBuildLv may be left unassigned, so it is filled only when present.
            if (null != NeedBuildLv)
            {
                NeedBuildLv.text = lvField.mNeedBuildLv.ToString();
            }
        }

	}

	/// <summary>
	/// Refreshes this panel, then the main UI's effects and level display; nLevel is the level
	/// passed on to MainUI.
	/// </summary>
	public void FlushEx(long uGUID,ushort nLevel)
	{
		Flush(uGUID);
        MainUI.FlushBtEffect();
        MainUI.FlushLevel(nLevel);
	}

	private void LevelUpBtnOnClick(GameObject go)
	{
		mLevelUpBtnAlpha.alpha = 1.0f;
		mLevelUpBtnAlpha.enabled = false;

		long uGUID = MainUI.CommanderGUID;
		// Everything below runs only when CommanderLevelUp returns true: the server request, the
		// player event with the archive level, the effect recalculation flag, the refresh, the
		// success popup and sound, and the exp-change event.
		if (CommanderOpeater.CommanderLevelUp(uGUID))
		{
			Player.SendMessage(new CSReqOperateCommander { OpType = 3, CommnaderGUID = uGUID}, Player.GameSession);

			CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(uGUID);
			Player.PlayerEvent(PLAYER_EVENT.EVENT_COMMANDER_LVUP , 20 , cmd.muLevel , 1);
            ShipOperate.mIsCalcEffect = true;
			FlushEx(uGUID, cmd.muLevel);

			// A level-up can make an upgrade available, so the upgrade tween is checked again
			// here.
			if(CommanderOpeater.CheckIsUpGrade(uGUID))
			{
				mUpGrageBtnAlpha.enabled = true;
			}

			UIMgr.GetInstence().ShowUI(PathConfig.SuccesUI);
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.smagic_Levelup;
            PlayNormalSound.sui_AudioSource.audio.Play();
            CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_COMMANDER_LVUP);

            EventMgr.FireEvent(EventEnum.OnCommanderExpChange);
		}
	}

	private void UpGradeBtnOnClick(GameObject go)
	{
		mUpGrageBtnAlpha.alpha = 1.0f;
		mUpGrageBtnAlpha.enabled = false;

		long uGUID = MainUI.CommanderGUID;

		CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(uGUID);
		if(null == cmd)
		{
			return ;
		}
		
		// Upgrade level 3 is the cap; at or above it, the click only shows a tip instead of
		// opening the grade view.
		if(cmd.mUpGradeLv >= 3)
		{
			CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.CommanderGradeLvMax));
			return ;
		}
		
		MainUI.ShowGrade();
	}

	public void CheckIsLvup(long uGuid)
	{
		if(CommanderOpeater.CheckIsLevelUp(uGuid))
		{
			mLevelUpBtnAlpha.enabled = true;
		}
	}

	private void OnCommanderUpGradeSuc (EventArgEx arg)
	{
		// The event's first argument carries the commander GUID as a long.
		CheckIsLvup((long)arg.Get(0));
	}

	/// <summary>
	/// Repeats Flush's stat, slider and grow-button part for MainUI's current commander. It leaves
	/// the level block and the grow button group untouched.
	/// </summary>
	private void OnCommanderInfo(EventArgEx arg)
	{
		CommanderArchive cmd = CommanderOpeater.GetCommanderByGUID(MainUI.CommanderGUID);
		if(cmd == null)
		{
			return ;
		}
		
		CommanderField field = Table<CommanderField>.GetField(cmd.muCommanderType);
		if(field == null)
		{
			return ;
		}

		Attack.text = cmd.mAttack.ToString();
		Defence.text = cmd.mDefence.ToString();
		Shield.text = cmd.mShield.ToString();
		Command.text = (cmd.mCommand/10).ToString();
		
		AttackGrowth.GetComponent<UISlider>().sliderValue = (float)cmd.mAttackGrowth/(float)field.mMaxAttactGrowth;
		if(cmd.mAttackGrowth == field.mMaxAttactGrowth)
		{
			GrowLvUpBtn[0].SetActive(false);
		}
		
		DefenceGrowth.GetComponent<UISlider>().sliderValue = (float)cmd.mDefGrowth/(float)field.mMaxDefenceGrowth;
		if(cmd.mDefGrowth == field.mMaxDefenceGrowth)
		{
			GrowLvUpBtn[1].SetActive(false);
		}
		
		ShieldGrowth.GetComponent<UISlider>().sliderValue = (float)cmd.mShieldGrowth/(float)field.mMaxShieldGrowth;
		if(cmd.mShieldGrowth == field.mMaxShieldGrowth)
		{
			GrowLvUpBtn[2].SetActive(false);
		}
		
		
		
		CommandGrowth.GetComponent<UISlider>().sliderValue = (float)cmd.mCommandGrowth/(float)field.mMaxCommandGrowth;
		if(cmd.mCommandGrowth == field.mMaxCommandGrowth)
		{
			GrowLvUpBtn[3].SetActive(false);
		}
	}

	private void OnGrowLvBtnClick(GameObject go)
	{
		// A click from an object not in the array keeps the default index 0.
		int attrID = 0;
		if(go == GrowLvUpBtn[0])
		{
			attrID = 0;
		}
		else if(go == GrowLvUpBtn[1])
		{
			attrID = 1;
		}
		else if(go == GrowLvUpBtn[2])
		{
			attrID = 2;
		}
		else if(go == GrowLvUpBtn[3])
		{
			attrID = 3;
		}

		// The GUID and attribute index become UI arguments 0 and 1, which CommanderGrowLvUpUI
		// reads in its Start.
		UIMgr.GetInstence().ShowUI(PathConfig.CommanderGrowLvUpUI,MainUI.CommanderGUID , attrID);
	}

}
