/*
 * Dialog shown when a network request fails. While it is active it holds game input. Its buttons
 * hide it and then either retry the request or switch the game to the "Update" state.
 */
using UnityEngine;

public class NetworkDialog : MonoBehaviour
{
	public GameObject	ReTryBtn;
	public GameObject	BackBtn;
	public UILabel		tipLabel;

	// Use this for initialization
	void Start () {
		UIEventListener.Get(ReTryBtn).onClick = OnReTry;
		UIEventListener.Get(BackBtn).onClick = OnBack;
	}
	
	void OnEnable()
	{
		GameInputEx.HoldListener();
	}
	
	void OnDisable()
	{
		GameInputEx.RecoverListener();
	}

	void OnReTry(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.NetworkUI); 
		NetworkLogic.ReTry();
	}

	void OnBack(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.NetworkUI); 
		GameState.ChangeState("Update");
	}
}
