/*
 * Fires the OnLeaveStage event when this object is clicked.
 */
using UnityEngine;

public class ExitFubenBtn : MonoBehaviour
{
	void OnClick()
	{
		EventMgr.FireEvent(EventEnum.OnLeaveStage);
	}
}
