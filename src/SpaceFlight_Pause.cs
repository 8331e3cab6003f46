/*
 * Pause and continue button for sailing. The value in mTargetID is written to PlayerPrefs on each
 * change, so Start can bring back a pause after the scene reloads; OnStageReady then resumes the
 * route and pauses it again. Sail-start, sail-end and transmit events are handled only after a
 * stage-ready outside an instance registers them. Inside an instance they are removed and the
 * button is hidden.
 */
using UnityEngine;

public class SpaceFlight_Pause : MonoBehaviour
{
	public UILabel buttonLabel;
	public UISprite buttonImage;

	public string continueSpriteName;
	public string continueSpriteNameDown;

	public string pauseSpriteName;
	public string pauseSpriteNameDown;

	public UIImageButton ibt;

	[SerializeField]
	private Collider mCol;

	/// <summary>
	/// Above zero it is the ID of the paused target; zero means not paused.
	/// </summary>
	private int mTargetID;

	[SerializeField]
	private string SpaceFlightPauseKeyWord = "SpaceFlightPauseKeyWord";

	void Start ()
	{
		CheckArrived ();
		if (mTargetID > 0) {
			SetMoveImage ();
		} else {
			SetPauseImage ();
			// With no pause to restore, the button starts hidden.
			OnSailEnd (null);
		}
	}

	void OnEnable ()
	{
		EventMgr.RegisterEvent (EventEnum.OnStageReady, OnStageReady);
	}
	
	void OnDisable ()
	{
		EventMgr.UnRegisterEvent (EventEnum.OnStageReady, OnStageReady);
	}

	void OnDestroy ()
	{
		UnRegisterEvents ();
	}

	void OnClick ()
	{
		// Continuing sends the stored target to the server and puts it back into Player.TargetID
		// before clearing it; pausing does the reverse, and each branch fires the matching event
		// for other listeners.
		if (mTargetID > 0) {
			SendSailContinueMsg ();
			Player.TargetID = mTargetID;
			mTargetID = 0;
			PlayerPrefs.SetInt (SpaceFlightPauseKeyWord, mTargetID);
			SetPauseImage ();
			EventMgr.FireEvent (EventEnum.OnSailContinue);
		} else {
			mTargetID = Player.TargetID;
			SendSailPauseMsg ();
			PlayerPrefs.SetInt (SpaceFlightPauseKeyWord, mTargetID);
			SetMoveImage ();
			EventMgr.FireEvent (EventEnum.OnSailPause);
		}
	}

	void OnSailStart (EventArgEx arg)
	{
		ShowButton ();
		mTargetID = 0;
		PlayerPrefs.SetInt (SpaceFlightPauseKeyWord, mTargetID);
		SetPauseImage ();
	}

	void OnSailEnd (EventArgEx arg)
	{
		HideButton ();
		mTargetID = 0;
		PlayerPrefs.SetInt (SpaceFlightPauseKeyWord, mTargetID);
		SetPauseImage ();
	}

	void OnStageReady (EventArgEx arg)
	{
		bool bInFuben = FubenMgr.IsPlayerInFuben ();
		bool bInEndlessMarch = Singleton<EndlessMarchMgr>.Instance().IsInEndlessMarch();
		bool bInPvpFubenDefend = Singleton<PvpFubenMgr>.Instance().IsInPvpFubenDefend();
		bool bInAllianceFuben = Singleton<AllianceFubenMgr>.Instance().IsInAllianceFuben();
		if (bInFuben || bInEndlessMarch || bInPvpFubenDefend || bInAllianceFuben) {
			DisableForFuben ();
		} else {
			EnableForFuben ();
		}

		// A stored pause is restored by starting the sail to that target and sending a pause at
		// once, then storing Player.TargetID again.
		if (mTargetID > 0) {
			SpaceFlight.Sail (mTargetID);
			SendSailPauseMsg ();
			mTargetID = Player.TargetID;
			PlayerPrefs.SetInt (SpaceFlightPauseKeyWord, mTargetID);
			SetMoveImage ();
			EventMgr.FireEvent (EventEnum.OnSailPause);
		} else if (SpaceFlight.IsSailing) {
			SetPauseImage ();
		} else {
			HideButton ();
			mTargetID = 0;
			PlayerPrefs.SetInt (SpaceFlightPauseKeyWord, mTargetID);
		}
	}

	void OnTransmitStart (EventArgEx arg)
	{
		HideButton ();
		mTargetID = 0;
		PlayerPrefs.SetInt (SpaceFlightPauseKeyWord, mTargetID);
		SetPauseImage ();
	}

	/// <summary>
	/// Shows the continue sprites and label, used while paused.
	/// </summary>
	void SetMoveImage ()
	{
		ibt.normalSprite = continueSpriteName;
		ibt.hoverSprite = continueSpriteNameDown;
		ibt.pressedSprite = continueSpriteNameDown;
		ibt.disabledSprite = continueSpriteName;
		
		ibt.UpdateImage ();

		buttonLabel.text = Table<StrDicField>.GetField ((int)STRDIC_TYPE.MainShipContinue).mStrContent;
	}

	void SetPauseImage ()
	{
		ibt.normalSprite = pauseSpriteName;
		ibt.hoverSprite = pauseSpriteNameDown;
		ibt.pressedSprite = pauseSpriteNameDown;
		ibt.disabledSprite = pauseSpriteName;
		
		ibt.UpdateImage ();

		buttonLabel.text = Table<StrDicField>.GetField ((int)STRDIC_TYPE.MainShipPause).mStrContent;
	}	

	void SendSailPauseMsg ()
	{
		CGReqSail req = new CGReqSail ();
		req.CurrentTime = Player.GetCurServerTime ();
		req.TargetID = 0;
		// SailType 1 with target 0 pauses; the continue request below sends SailType 0 with the
		// target.
		req.SailType = 1;
		Player.SendMessage (req,Player.GameSession);
	}
	
	void SendSailContinueMsg ()
	{
		CGReqSail req = new CGReqSail ();
		req.CurrentTime = Player.GetCurServerTime ();
		req.TargetID = (ushort)mTargetID;
		req.SailType = 0;
		Player.SendMessage (req,Player.GameSession);
	}

	void CheckArrived ()
	{
		mTargetID = PlayerPrefs.GetInt (SpaceFlightPauseKeyWord);
		// A stored ID is dropped if the ship is already sailing, since nothing is paused then.
		if (mTargetID > 0 && SpaceFlight.IsSailing) {
			mTargetID = 0;
			PlayerPrefs.SetInt (SpaceFlightPauseKeyWord, mTargetID);
		}
	}

	void RegisterEvents ()
	{
		EventMgr.RegisterEvent (EventEnum.OnSailStart, OnSailStart);
		EventMgr.RegisterEvent (EventEnum.OnSailEnd, OnSailEnd);
		EventMgr.RegisterEvent (EventEnum.OnTransmitStart, OnTransmitStart);
	}
	
	void UnRegisterEvents ()
	{
		EventMgr.UnRegisterEvent (EventEnum.OnSailStart, OnSailStart);
		EventMgr.UnRegisterEvent (EventEnum.OnSailEnd, OnSailEnd);
		EventMgr.UnRegisterEvent (EventEnum.OnTransmitStart, OnTransmitStart);
	}
	
	void DisableForFuben ()
	{
		UnRegisterEvents ();
		HideButton ();
		mTargetID = 0;
	}
	
	void EnableForFuben ()
	{
		ShowButton ();
		RegisterEvents ();
	}

	void ShowButton ()
	{
		buttonImage.alpha = 1;
		buttonLabel.alpha = 1;

		if (mCol != null) {
			mCol.enabled = true;
		}
	}
	
	void HideButton ()
	{
		// Alpha and the collider hide the button without deactivating the object, so OnDisable
		// does not remove the stage-ready handler.
		buttonImage.alpha = 0;
		buttonLabel.alpha = 0;

		if (mCol != null) {
			mCol.enabled = false;
		}
	}
}
