/*
 * Holds a sprite, a button object and a state byte; Show has no body.
 */
using UnityEngine;


/// <summary>
/// 操作按钮P 
/// </summary>
public class BuildButtonPre:MonoBehaviour
{
	public GameObject mSprite;
	public GameObject mButton;
	public byte       mState;

	public void Show()
	{
	}
}
