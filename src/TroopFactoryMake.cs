/*
 * Click handler that asks the TroopFactoryMain on the referenced object to confirm production.
 */
using UnityEngine;
public class TroopFactoryMake : MonoBehaviour 
{
	public	GameObject	mMainUI;					
	
	private void OnClick()
	{
		TroopFactoryMain mainUI = mMainUI.GetComponent<TroopFactoryMain>();
		mainUI.EnsureMake();
	}
}
