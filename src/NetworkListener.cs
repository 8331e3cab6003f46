/*
 * Once Init registers these handlers, NetworkLogic retries with a count below 4 open the retry
 * dialog; later retries and any timeout switch to the "Update" state.
 */
using UnityEngine;

public class NetworkListener {
	public static void Init()
	{
		NetworkLogic.onReTry	= OnReTry;
		NetworkLogic.onTimeOut	= OnTimeOut;
	}
	
	public static void OnReTry(int count, Session session)
	{
		if(count < 4)
		{
			UIMgr.GetInstence().ShowUI(PathConfig.NetworkUI); 
		}
		else
		{
			GameState.ChangeState("Update");
		}
	}
	
	public static void OnTimeOut()
	{
		Debug.Log("TimeOut!");
		GameState.ChangeState("Update");
	}
}
