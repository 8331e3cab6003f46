/*
 * Click handler that closes the linked troop factory panel, and does nothing when no panel is
 * assigned.
 */
using UnityEngine;
public class TroopFactoryClose : MonoBehaviour
{
    public	TroopFactoryMain	mMainUI;					

	private void OnClick()
	{
		if (null == mMainUI)
		{
			return;
		}
		
		mMainUI.Close();
	}
}
