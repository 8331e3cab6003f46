/*
 * Finds every TabButton under this object when Start runs. A click deselects all of them, selects
 * the clicked one and, if eventReceiver is set, sends it TabOnClick with the clicked object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TabButtonContainer : MonoBehaviour
{
    public int defaultSelect = 0;
	List<TabButton> mBtnList = new List<TabButton>();

    public GameObject eventReceiver = null;

	// Use this for initialization
	private void Start () 
	{
        TabButton[] childList = GetComponentsInChildren<TabButton>();
        foreach( TabButton tabBtn in childList)
        {
            UIEventListener.Get(tabBtn.gameObject).onClick = ButtonOnClick;
            mBtnList.Add(tabBtn);
        }
        // defaultSelect is 1-based in the order GetComponentsInChildren returns, so 0 selects none
        // and 2 marks the second tab.
        if( defaultSelect > 0 )
        {
            mBtnList[defaultSelect - 1].SetDefault();
        }
	}

	private void ButtonOnClick(GameObject obj)
	{
		foreach(TabButton tabBtn in mBtnList)
		{
			// Every tab is cancelled first, so only the clicked tab ends up highlighted.
			tabBtn.Canceled();
		}
		TabButton aimButton = obj.GetComponent<TabButton>();
		aimButton.Selected();

        if(eventReceiver != null)
        {
            eventReceiver.SendMessage("TabOnClick", obj, SendMessageOptions.DontRequireReceiver);
        }
	}
}
