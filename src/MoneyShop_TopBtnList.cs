/*
 * Rebuilds the shop's top buttons. All are hidden first. Unless the time shop's first-open flag is
 * set, each listed page's button is shown with its new marker. The time-shop button is shown when
 * the sale is on, and then the table repositions.
 */
using UnityEngine;

public class MoneyShop_TopBtnList : MonoBehaviour 
{
	public GameObject[] buttons;
	public UITable tableCommander;
	public int TimeShopIdx = 5;

	public void UpdateButtons()
	{
		foreach(GameObject obj in buttons)
		{
			obj.SetActive(false);
		}

		if(!Singleton<TimeShopMgr>.Ins.FirstOpenTimeShop)
		{
			for(int i=0; i<MoneyShopField.Legents.Count; i++)
			{
				int curBtnID = MoneyShopField.Legents[i];
				// Page IDs are 1-based, so page 3 uses buttons[2].
				buttons[curBtnID-1].SetActive(true);
			
				buttons[curBtnID-1].GetComponent<MoneyShop_LegentBtn>().SetNewSign(MoneyShopField.LegentHasNew(curBtnID));
			}
		}
		if(Singleton<TimeShopMgr>.Ins.OnSale())
		{
			buttons[TimeShopIdx].SetActive(true);
		}

		tableCommander.Reposition();
	}
}
