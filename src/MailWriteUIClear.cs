/*
 * Clear button. A click empties the content field through MailWriteUI.ClearMail. Start logs an
 * error when the MailWriteUI link is missing.
 */
using UnityEngine;

// 清空
public class MailWriteUIClear : MonoBehaviour
{	
	public MailWriteUI uiMailWrite;  
	
	/************************************************************************/
	/* init                                                                      */
	/************************************************************************/
	void Start()
	{
		if (null == uiMailWrite)
		{
			Debug.LogError("[MailWriteUIClear][Start] main ui is null.");
		}
	}
	
	void OnClick()
	{
		uiMailWrite.ClearMail();
	}
}
