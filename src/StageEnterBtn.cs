/*
 * Fires EventEnum.OnEnterStage through EventMgr whenever NGUI reports a click here.
 */
using UnityEngine;

public class StageEnterBtn : MonoBehaviour
{
	void OnClick ()
	{
		EventMgr.FireEvent (EventEnum.OnEnterStage);
	}
}
