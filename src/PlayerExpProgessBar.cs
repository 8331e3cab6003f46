/*
 * Keeps an experience bar and its optional child label in step with the player's experience. It
 * refreshes on Awake and on each exp-change event until the object is destroyed.
 */
using UnityEngine;

public class PlayerExpProgessBar : MonoBehaviour
{
	private UISlider mSlider;

	private UILabel mLabel;

	private void Awake()
	{
		mLabel = base.gameObject.GetComponentInChildren<UILabel>();
		mSlider = base.gameObject.GetComponent<UISlider>();
		RefreshProgressBar();
		EventMgr.RegisterEvent(EventEnum.OnExpChg, OnExpChg);
	}

	private void OnDestroy()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnExpChg, OnExpChg);
	}

	private void RefreshProgressBar()
	{
		uint curExp = Player.PlayerBase.muExp;
		int muLevel = Player.PlayerBase.muLevel;
		if (muLevel <= 0)
		{
			return;
		}
		PlayerLevelUpField field = Table<PlayerLevelUpField>.GetField(muLevel);
		int needExp = (int)field.muExp;
		// The level table gives the exp needed. For example, 300 of 1200 sets the slider to 0.25,
		// and a need of zero or less shows an empty bar.
		if (needExp <= 0)
		{
			mSlider.sliderValue = 0f;
		}
		else
		{
			mSlider.sliderValue = (float)curExp * 1f / (float)needExp;
		}
		if ((bool)mLabel)
		{
			mLabel.text = string.Empty + curExp + "/" + needExp;
		}
	}

	private void OnExpChg(EventArgEx arg)
	{
		RefreshProgressBar();
	}
}
