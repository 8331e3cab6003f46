/*
 * NGUI click handler that closes the linked stage buff window.
 */
using UnityEngine;

public class StateBuffUIClose : MonoBehaviour
{
	public  StageBuffUIMain uiStageBuffMain;
	void OnClick()
	{
        uiStageBuffMain.Close();
	}
}
