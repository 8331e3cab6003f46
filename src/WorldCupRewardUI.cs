/*
 * Fills one item script per reward table row, in table order, then loads the screen's sprites;
 * itemScipts needs at least as many entries as the table has rows.
 */
using UnityEngine;

public class WorldCupRewardUI : MonoBehaviour
{
	
	public GameObject				objExit;
	public WorldCupRewardUI_Item[]	itemScipts;


	// Use this for initialization
	void Start () 
	{
		UIEventListener.Get(objExit).onClick += OnClkExit;
		
		int index = 0;
		foreach (WorldCupRewardField fieldInfo in Table<WorldCupRewardField>.GetElemAt())
		{
			itemScipts[index].SetRewardID(fieldInfo.ID);
			++index;
		}
		
		UIResHelper.LoadSpriteRes(this.gameObject);
	}
	
	void OnClkExit(GameObject obj)
	{
		UIMgr.GetInstence().HideUI(PathConfig.WorldCupRewardUI);
	}
	

}
