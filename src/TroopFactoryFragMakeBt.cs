/*
 * Click handler that switches the linked troop factory panel to the Frag production list.
 */
using UnityEngine;
public class TroopFactoryFragMakeBt : MonoBehaviour 
{
	public	TroopFactoryMain	mMainUI;					
	
	private void OnClick()
	{
		if (null == mMainUI)
		{
			return;
		}
		
		mMainUI.ShowMake(TroopMakeType.Frag);
	}
}
