/*
 * Click target for the blacklist control of the write window. Start only logs an error when the
 * MailWriteUI link was left unset in the inspector.
 */
using UnityEngine;

// 加入黑名单
public class MailWriteAddBlack : MonoBehaviour
{
	/// <summary>
	/// Assigned in the inspector. Start checks it once and logs instead of throwing.
	/// </summary>
	public MailWriteUI uiMailWriteMain;  

	/************************************************************************/
	/* init                                                                      */
	/************************************************************************/
	void Start()
	{
		if (null == uiMailWriteMain)
		{
			Debug.LogError("[MailWriteAddBlack][Start] main ui is null. ");
		}
	}
	
	void OnClick()
	{
	}
}
