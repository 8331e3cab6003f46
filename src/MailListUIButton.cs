/*
 * Click handler that opens the mail list through MailDelegate. Start is empty.
 */
using UnityEngine;

public class MailListUIButton : MonoBehaviour
{
	void Start()
	{
	}
	
	void OnClick()
	{
        MailDelegate.ShowMailList();
	}
}
