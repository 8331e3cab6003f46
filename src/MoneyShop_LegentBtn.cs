/*
 * Top tab button carrying its shop page number and a toggle for its "new" marker.
 */
using UnityEngine;

public class MoneyShop_LegentBtn : MonoBehaviour
{
	public int pageID;
	public GameObject newSign;

	public void SetNewSign(bool isShow)
	{
		newSign.SetActive(isShow);
	}
}
