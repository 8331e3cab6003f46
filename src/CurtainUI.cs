/*
 * Plays two alpha tweens: toBlack fades the curtain in and fromBlack fades it out. Show enables
 * the object and starts toBlack, whose finish message goes to ShowEnd here or to a method the
 * caller names. Hide starts fromBlack, and HideEnd deactivates the object. Both end handlers clear
 * the tween receivers and forward to Curtain's static ShowEnd or HideEnd.
 */
using UnityEngine;

public class CurtainUI : MonoBehaviour
{
	public TweenAlpha toBlack;

	public TweenAlpha fromBlack;

	public void Show(GameObject callBackObj, string callBackFun)
	{
		base.gameObject.SetActive(true);
		this.toBlack.eventReceiver = callBackObj;
		this.toBlack.callWhenFinished = callBackFun;
		this.fromBlack.enabled = false;
		this.toBlack.enabled = true;
		this.toBlack.Reset();
		this.toBlack.Play(true);
	}

	public void Show()
	{
		base.gameObject.SetActive(true);
		this.toBlack.eventReceiver = base.gameObject;
		this.toBlack.callWhenFinished = "ShowEnd";
		this.fromBlack.enabled = false;
		this.toBlack.enabled = true;
		this.toBlack.Reset();
		this.toBlack.Play(true);
	}

	public void Hide()
	{
		// Hide does not activate the object; it expects a prior Show to have done so.
		this.fromBlack.eventReceiver = base.gameObject;
		this.fromBlack.callWhenFinished = "HideEnd";
		this.toBlack.enabled = false;
		this.fromBlack.enabled = true;
		this.fromBlack.Reset();
		this.fromBlack.Play(true);
	}

	private void HideEnd()
	{
		this.ClearEvents();
		base.gameObject.SetActive(false);
		Curtain.HideEnd();
	}

	private void ShowEnd()
	{
		this.ClearEvents();
		Curtain.ShowEnd();
	}

	private void ClearEvents()
	{
		this.fromBlack.eventReceiver = null;
		this.fromBlack.callWhenFinished = string.Empty;
		this.toBlack.eventReceiver = null;
		this.toBlack.callWhenFinished = string.Empty;
	}
}
