/*
 * Receives NGUI click messages and takes no action on them.
 */
using UnityEngine;

public class StageEnter_ReturnBtn : MonoBehaviour
{
	void OnClick ()
	{
		
	}
}
