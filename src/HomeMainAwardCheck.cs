/*
 * Shows a red badge with the number of claimable award kinds, from 0 to 5. It is recomputed on
 * Start and on each OnPresentUpdate event while the object is enabled.
 */
using UnityEngine;

public class HomeMainAwardCheck : MonoBehaviour {
	public GameObject NumObj;
	public UISprite RedCircle;
	public UILabel NumText;
	void Start(){
		UpdateNumCircle();
	}
	
	private void UpdateNumCircle(){
		int wCount = GetAwardCount();
		if (wCount > 0) {
			NumObj.SetActive(true);
			NumText.text = "" + wCount;
		} else {
			NumObj.SetActive(false);
		}
	}
	
	//委托
	void OnEnable()
	{
		// Registering here and unregistering in OnDisable keeps a hidden badge from receiving
		// events.
		EventMgr.RegisterEvent( EventEnum.OnPresentUpdate , RefreshState);		
	}
	void OnDisable()
	{
		EventMgr.UnRegisterEvent( EventEnum.OnPresentUpdate, RefreshState);	
	}
	
	void RefreshState(EventArgEx arg)
	{
		UpdateNumCircle();
	}
	
	
	/// <summary>
	/// Each of the five award checks adds one, no matter how many rewards that kind holds.
	/// </summary>
	int GetAwardCount ()
	{
		int wCount = 0;
		
		if (PlayerInterface.HaveLoginSign ()) {
			wCount++;
		}
		
		if (PlayerInterface.HaveLevelupAward ()) {
			wCount++;
		}
		
		if (PlayerInterface.HaveNewServerAward ()) {
			wCount++;
		}
		
		if (PlayerInterface.HaveEnergyAward ()) {
			wCount++;
		}
		
		if (PlayerInterface.HaveVipAward ()) {
			wCount++;
		}
		
		return wCount;
	}
}
