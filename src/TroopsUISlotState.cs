/*
 * Swaps a slot sprite between its normal and highlight names as a trigger collider enters or
 * leaves, then reports the enter/exit and this object to an optional callback.
 */
using UnityEngine;

public class TroopsUISlotState : MonoBehaviour {

	
	public UISprite Target;
	public string NormalStr = string.Empty;
	public string HighLightStr = string.Empty;
	
	public OnTrigger onTriggerEvt = null;
	public delegate void OnTrigger( bool enter , GameObject obj);

	public void HighLight( bool bState )
	{
		if( bState )
		{
			bState = false;
			Target.spriteName = HighLightStr;
		}
		else
		{
			bState = true;
			Target.spriteName = NormalStr;
		}
		
		// Resizes the sprite to the chosen image's native size.
		Target.MakePixelPerfect();
	}

	void OnTriggerEnter()
	{

		HighLight( true );

		if (onTriggerEvt != null)
			onTriggerEvt(true, gameObject);
	}
	
	void OnTriggerExit()
	{
		HighLight( false );

		if (onTriggerEvt != null)
			onTriggerEvt(false, gameObject);
	}
}
