/*
 * Keeps a navigation panel in step with sailing: a target-name label, a countdown label and a slip
 * bar. Sail and transmit events arrive through EventMgr only while the component is enabled. They
 * start, stop or reset the countdown and drive the slip bar's reset, progress, hold and arrival.
 * The countdown runs from a once-a-second repeating call that writes the label only while
 * mUpdateSailTime is set.
 */
using UnityEngine;


public class SpaceFlightNavigate : MonoBehaviour
{

	public NavigateShipSlipBar slipBar;
	public UILabel targetName;
	public UILabel leftTime;
	bool mUpdateSailTime = false;
	// Use this for initialization
	void Start ()
	{
		UpdateTargetName ();
		SailTimeReset ();
		// Starts at once and repeats every second for the component's lifetime; pausing only
		// clears the flag that UpdateLeftTime checks.
		InvokeRepeating ("UpdateLeftTime", 0.0f, 1.0f);
	}
	
	void OnEnable ()
	{
		RegisterEvents ();
	}
	
	void OnDisable ()
	{
		UnRegisterEvents ();
	}

	#region Events and Private Function

	void OnSailStart (EventArgEx arg)
	{
		SailTimeStart ();
		UpdateTargetName ();
		slipBar.ResetSlipBar ();
		slipBar.NavigateProgressBegin ();
	}

	void OnSailEnd (EventArgEx arg)
	{
		SailTimeReset ();
		slipBar.Arrived ();
	}

	void OnTransmitPrepare (EventArgEx arg)
	{
		SailTimeStop ();
		slipBar.HoldSlipBar ();
	}

	void OnTransmitEnd (EventArgEx arg)
	{
		SailTimeReset ();
		slipBar.Arrived ();
	}

	void OnSailPause (EventArgEx arg)
	{
		mUpdateSailTime = false;
	}

	void OnSailContinue (EventArgEx arg)
	{
		mUpdateSailTime = true;
	}

	void SailTimeStart ()
	{
		mUpdateSailTime = true;
	}

	void SailTimeStop ()
	{
		mUpdateSailTime = false;
	}

	void SailTimeReset ()
	{
		leftTime.text = "0:0:0";
	}

	void UpdateLeftTime ()
	{
		if (mUpdateSailTime) {
			// Once the end time has passed, the countdown stops and the last text stays shown;
			// equal times still display 0:0:0.
			if (Player.SailEndTime < Player.GetCurServerTime ()) {
				mUpdateSailTime = false;
				return;
			}

			long leftTimeSec = (Player.SailEndTime - Player.GetCurServerTime ());
			// Hours, minutes and seconds are shown without padding, e.g. 3725 s gives 1:2:5.
			string time = leftTimeSec / 60 / 60 + ":" + leftTimeSec / 60 % 60 + ":" + leftTimeSec % 60;
			leftTime.text = time;
		}
	}
	
	void UpdateTargetName ()
	{
		// A target ID of zero or less leaves the label unchanged.
		if (Player.TargetID > 0) {
			MapDeployField mdf = Table<MapDeployField>.GetField (Player.TargetID);
			if (mdf != null) {
				targetName.text = mdf.DeployName;
			} else {
				targetName.text = string.Empty;
			}
		}
	}
	
	#endregion


	void RegisterEvents ()
	{
		EventMgr.RegisterEvent (EventEnum.OnSailStart, OnSailStart);
		EventMgr.RegisterEvent (EventEnum.OnSailEnd, OnSailEnd);
		EventMgr.RegisterEvent (EventEnum.OnSailPause, OnSailPause);
		EventMgr.RegisterEvent (EventEnum.OnSailContinue, OnSailContinue);
		EventMgr.RegisterEvent (EventEnum.OnTransmitStart, OnTransmitPrepare);
		EventMgr.RegisterEvent (EventEnum.OnTransmitEnd, OnTransmitEnd);
	}
	
	void UnRegisterEvents ()
	{
		EventMgr.UnRegisterEvent (EventEnum.OnSailStart, OnSailStart);
		EventMgr.UnRegisterEvent (EventEnum.OnSailEnd, OnSailEnd);
		EventMgr.UnRegisterEvent (EventEnum.OnSailPause, OnSailPause);
		EventMgr.UnRegisterEvent (EventEnum.OnSailContinue, OnSailContinue);
		EventMgr.UnRegisterEvent (EventEnum.OnTransmitStart, OnTransmitPrepare);
		EventMgr.UnRegisterEvent (EventEnum.OnTransmitEnd, OnTransmitEnd);
	}
}
