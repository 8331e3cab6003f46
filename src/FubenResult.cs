/*
 * Clicking the result panel fires OnLeaveStage; enabling it does nothing.
 */
using UnityEngine;


public class FubenResult : MonoBehaviour
{
	void OnEnable()
	{
	}

	void OnClick()
	{
		EventMgr.FireEvent(EventEnum.OnLeaveStage);
	}
}
