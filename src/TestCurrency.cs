/*
 * Holds a currency object reference; Start and Update do nothing.
 */
using UnityEngine;

public class TestCurrency : MonoBehaviour
{
	public GameObject mCurrency;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
