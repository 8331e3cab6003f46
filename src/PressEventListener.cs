/*
 * Copies NGUI press state on this object into BattleUI.ScreenPressed, true on press and false on
 * release.
 */
using UnityEngine;

public class PressEventListener : MonoBehaviour {
	void OnPress(bool pressed)
	{
		BattleUI.ScreenPressed = pressed;
	}
}
