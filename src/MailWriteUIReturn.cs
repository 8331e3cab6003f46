/*
 * Newline button. A click appends a line break to the content through MailWriteUI.AddReturn. Start
 * logs an error when the MailWriteUI link is missing.
 */
using UnityEngine;

// 换行
public class MailWriteUIReturn : MonoBehaviour
{	
	public MailWriteUI uiMailWrite;  
	
	/************************************************************************/
	/* init                                                                      */
	/************************************************************************/
	void Start()
	{
		if (null == uiMailWrite)
		{
			Debug.LogError("[MailWriteUISend][Start] main ui is null.");
		}
	}

	void OnClick()
	{
		uiMailWrite.AddReturn();
	}
}
