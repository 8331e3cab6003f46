/*
 * Keeps a badge showing how many vitality and achievement rewards wait to be claimed, recounted at
 * start and on every vitality-change or achievement-finish event; a click opens the vitality
 * screen.
 */
using UnityEngine;

public class ShowVitalityBtnScript : MonoBehaviour {
	public UILabel Text;
	public GameObject RedCircle;
	
	void Start () 
	{
        Text = this.gameObject.GetComponentInChildren<UILabel>();
		RefreshUI();
		EventMgr.RegisterEvent(EventEnum.OnVitalityChg, RefreshUI);
		EventMgr.RegisterEvent(EventEnum.OnAchievementFinish, RefreshUI);
	}
	
	void OnDestroy()
	{
		EventMgr.UnRegisterEvent(EventEnum.OnVitalityChg, RefreshUI);
		EventMgr.UnRegisterEvent(EventEnum.OnAchievementFinish, RefreshUI);
	}
	
	void OnClick()
	{
		UIMgr.GetInstence().ShowUI(PathConfig.VitalityUI);
	}
	
	/// <summary>
	/// Matches the event-handler signature so the parameterless refresh can be registered; the
	/// argument is ignored.
	/// </summary>
	void RefreshUI(EventArgEx arg )
	{
		RefreshUI();
	}
	
	void RefreshUI()
	{
		int canGetAward = VitalityMgr.GetCanGetAwardCount();
		canGetAward += AchievementMgr.GetAwardCount() + AchievementMgr.GetServerAwardCount();
		SimpleBlinkBtn btn1 = this.gameObject.GetComponent<SimpleBlinkBtn>();
		if(btn1 != null)
		{
			btn1.toggle = canGetAward > 0;
		}
		if(Text != null)
		{
			// Zero leaves the label empty, which hides the red circle; e.g. 2 vitality awards plus
			// 1 achievement award show "3".
			Text.text = canGetAward > 0 ? ("" + canGetAward) : "";
		}

		if (Text != null && Text.text.Length > 0)
		{
			RedCircle.SetActive(true);
		}
		else
		{
			RedCircle.SetActive(false);
		}
	}
}
