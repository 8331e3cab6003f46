/*
 * Click handler that switches the linked troop factory panel to the Normal production list.
 */
using UnityEngine;public class TroopFactoryNormalMakeBt : MonoBehaviour
{
	public	TroopFactoryMain	mMainUI;					
	
	private void OnClick()
	{
		if (null == mMainUI)
		{
			return;
		}
		
		mMainUI.ShowMake(TroopMakeType.Normal);
	}
}
