/*
 * Click target for the add-friend control of the write window. Start only logs an error when the
 * MailWriteUI link was left unset in the inspector.
 */
using UnityEngine;

// 增加朋友
public class MailWriteAddFriend : MonoBehaviour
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
			Debug.LogError("[MailWriteAddFriend][Start] main ui is null. ");
		}
	}
	
	void OnClick()
	{
	}
}
