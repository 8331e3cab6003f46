/*
 * Level-up popup. It lays out one slot per feature unlocked at the new level, shows the level and
 * the stamina bonus, plays the level-up sound and removes the effect object after
 * LevelUpEffectTime. A go-home button runs a home lead step and closes the popup; it is shown only
 * when the table allows it, the current state is not Home and no fuben has ended. On destroy the
 * popup opens the function-open UI if the level's tips text is set.
 */
using UnityEngine;

public class PlayerLevelUp : MonoBehaviour
{
	public UILabel levelLabel;

	public GameObject TempLate;

	public GameObject UIParentObj;

	public UILabel physicalLabel;

	public GameObject objGoHome;

	public GameObject levelupEffectObject;

	public int hight = 64;

	public int with = 100;

	public float LevelUpEffectTime = 1.5f;

	private void Start()
	{
		UpDateNewFunc();
		levelLabel.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.PlayerLevelUp).mStrContent, Player.PlayerBase.muLevel);
		int levelRange = (int)GameConfigField.GetValue(GameConfigKeys.eGAMECONFIG_LevelUpPhy_Range);
		int phyCount = (int)GameConfigField.GetValue(GameConfigKeys.eGAMECONFIG_LevelUpPhy_Count);
		int muLevel = Player.PlayerBase.muLevel;
		// For example, level 25 with a range of 10 and a count of 5 gives (2 + 1) × 5, shown as
		// +15.
		int steps = Mathf.FloorToInt((float)muLevel / (float)levelRange) + 1;
		physicalLabel.text = "+" + steps * phyCount;
		PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.splayer_Levelup;
		PlayNormalSound.sui_AudioSource.audio.Play();
		UIEventListener.Get(objGoHome).onClick += OnClkGoHome;
		Object.Destroy(levelupEffectObject, LevelUpEffectTime);
	}

	private void OnClkGoHome(GameObject obj)
	{
		Lead_OpenUI lead_OpenUI = new Lead_OpenUI();
		lead_OpenUI.Init("Home", -1, string.Empty);
		Singleton<LeadLogic>.Instance().ProcessLead(lead_OpenUI);
		UIMgr.GetInstence().HideUI(PathConfig.GratulationLvUpUI);
	}

	private void OnEnable()
	{
		// Input is held while the popup is enabled and released on disable.
		GameInputEx.HoldListener();
	}

	private void OnDisable()
	{
		GameInputEx.RecoverListener();
	}

	private void UpDateNewFunc()
	{
		int muLevel = Player.PlayerBase.muLevel;
		NewFuncOpenField field = Table<NewFuncOpenField>.GetField(muLevel);
		int row = 0;
		int column = 0;
		foreach (NewFuncOpenField.FuncData funcData in field.mNewFuncList)
		{
			GameObject slotObj = NGUITools.AddChild(UIParentObj, TempLate);
			slotObj.SetActive(true);
			// Slots step down by hight. The first four fill column 0, and the fifth starts again
			// at the top of column 1, offset by with.
			slotObj.transform.localPosition = new Vector3(column * with + 10, -row * hight + 10, TempLate.transform.localPosition.z);
			slotObj.GetComponent<NewFuncSlot>().Init(funcData.mSpriteAtlas, funcData.mImageName, funcData.mTips);
			row++;
			if (row % 4 == 0)
			{
				column = row / 4;
				row = 0;
			}
		}
		base.gameObject.AddComponent<PanelLoader>();
		bool bShowGoHome = field.mbShowGoHome;
		if (bShowGoHome)
		{
			bShowGoHome = GameState.Current.GetName() != "Home";
		}
		if (FubenMgr.IsFubenEnd())
		{
			bShowGoHome = false;
		}
		objGoHome.SetActive(bShowGoHome);
	}

	private void OnDestroy()
	{
		string strtips = Table<NewFuncOpenField>.GetField((int)Player.PlayerBase.muLevel).strtips;
		if (!string.IsNullOrEmpty(strtips))
		{
			UIMgr.GetInstence().ShowUI(PathConfig.FunctionOpenUI);
		}
	}
}
