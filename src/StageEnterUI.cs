/*
 * Component whose OnEnable, OnDisable and Show methods perform no actions.
 */
using UnityEngine;

public class StageEnterUI : MonoBehaviour
{
	void OnEnable ()
	{
	}

	void OnDisable ()
	{

	}

	void Show ()
	{
		
	}
}
