/*
 * Logs an error at startup if mAT is unassigned; clicking does nothing.
 */
using UnityEngine;

public class ArriveTipClose : MonoBehaviour 
{
	public GameObject mAT;

	void Start()
	{
		if (mAT == null)
		{
			Debug.LogError("{ArriveTipClose}.{Start}.{mAT == null}");
		}
	}

	void OnClick()
	{
	}
}
