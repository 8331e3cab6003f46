/*
 * Button that sails the ship to homeDeployID when clicked outside an instance. Each OnStageReady
 * hides its sprite and disables its collider inside an instance, and restores both outside one,
 * while the component is enabled.
 */
using UnityEngine;

public class SpaceFlight_GoHome : MonoBehaviour
{
	public UISprite buttonImage;

	private Collider mCol;
	public int homeDeployID = 1;

	// Use this for initialization
	void Start ()
	{
		mCol = GetComponent<Collider> ();
	}

	void OnClick ()
	{
		if (!FubenMgr.IsPlayerInFuben ()) {
			SpaceFlight.Sail (homeDeployID);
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

	void OnStageReady (EventArgEx arg)
	{

		if (FubenMgr.IsPlayerInFuben ()) {
			DisableForFuben ();
		} else {
			EnableForFuben ();
		}
	}

	void DisableForFuben ()
	{
		buttonImage.gameObject.SetActive(false);
		mCol.enabled = false;
	}

	void EnableForFuben ()
	{
		buttonImage.gameObject.SetActive(true);
		mCol.enabled = true;
	}
}
