/*
 * Two-tab troop list: troops with type 0 on the home tab and type 1 on the blueprint tab. Each tab
 * keeps its own pool of slots cloned from Template under uipanelobj, grown as needed and never
 * removed. A tab switch hides the other pool, lays its own out in two rows and fills each slot
 * through TroopStrengthenSlot.Show. A PanelLoader added on the first switch blocks tab clicks
 * until its callback fires, and scrollbar changes hide the arrow at each end.
 */
using System.Collections.Generic;
using UnityEngine;

public class TroopTopLvUI : MonoBehaviour {


	public GameObject HomeTroopBtn;
	
	public GameObject BlueprintTroopBtn;
	public GameObject uipanelobj;

	public GameObject Template;

	public GameObject scrollLeftBtn;
	public GameObject scrollRightBtn;

	public UIScrollBar scroolbar;
	public int spacing = 254;
	public int with = 426;

	public int padding = 5;

	/// <summary>
	/// False from adding the PanelLoader until its callback runs; tab clicks are ignored while it
	/// is false.
	/// </summary>
	bool mIsLoadFinish = true;
	
	List<GameObject> mObjList = new List<GameObject>();
	List<GameObject> mObjList2 = new List<GameObject>();

	void Start ()
	{
		UIEventListener.Get(HomeTroopBtn).onClick = OnClickHomeTroopBtn;
		UIEventListener.Get(BlueprintTroopBtn).onClick = OnClickBlueprintTroopBtn;
		
		scroolbar.onChange += RefreshScrollBtn;

	}
	public void Show()
	{
		this.gameObject.SetActive(true);
		
		//show默认是战车
		OnClickHomeTroopBtn(null);
	}

	/// <summary>
	/// Only the first tab switch adds a loader; later switches find it and leave mIsLoadFinish
	/// unchanged.
	/// </summary>
	void AddPanelLoader()
	{
		if(gameObject.GetComponent<PanelLoader>() == null)
		{
			PanelLoader tempLoader = gameObject.AddComponent<PanelLoader>();
			tempLoader.onCallback = LoadFinish;
			mIsLoadFinish = false;
		}
	}
	void LoadFinish()
	{
		mIsLoadFinish = true;
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	void OnClickHomeTroopBtn(GameObject go)
	{
		if(mIsLoadFinish==false)
		{
			return;
		}

		HomeTroopBtn.GetComponent<UIImageButton>().Enable(false);
		BlueprintTroopBtn.GetComponent<UIImageButton>().Enable(true);
		
		FlushHomeTroop();
		AddPanelLoader();
	}

	void OnClickBlueprintTroopBtn(GameObject go)
	{
		if(mIsLoadFinish==false)
		{
			return;
		}

		HomeTroopBtn.GetComponent<UIImageButton>().Enable(true);
		BlueprintTroopBtn.GetComponent<UIImageButton>().Enable(false);
		
		FlushBlueprintTroop();
		AddPanelLoader();
	}

	//根据类型刷新
	void FlushHomeTroop()
	{
		ClearBlueprintTroop();
		//计算个数，生成足够多的
		int i=0;
		foreach( TroopTypeField tab in Table<TroopTypeField>.GetElemAt())
		{
			if(tab.mTroopType ==0)//是战车
			{
				GameObject go = null;

				// Pooled slots are reused, and Template is cloned only when the pool is short.
				if(i >= mObjList.Count)
				{
					go = NGUITools.AddChild(uipanelobj,Template);
					go.SetActive(true);
					mObjList.Add(go);
				}
				i++;
			}						
		}
		ResetPostion(mObjList);

		i=0;
		// Table order alternates between the two rows: with 5 troops divide is 3, so i 0..4 maps
		// to slots 0, 3, 1, 4, 2. ResetPostion puts slots 0-2 in the first row and 3-4 in the
		// second.
		int divide = mObjList.Count/2+  mObjList.Count%2;
		foreach( TroopTypeField tab in Table<TroopTypeField>.GetElemAt())
		{
			if(tab.mTroopType ==0)//是战车
			{
				int index = 0;
				index = i/2 + i % 2 * divide;
				mObjList[index].SetActive(true);
				mObjList[index].GetComponent<TroopStrengthenSlot>().Show(tab.mID);
				i++;
			}	
		}


		uipanelobj.GetComponent<UIDraggablePanel>().ResetPosition();
	}

	//刷新蓝图类型
	void FlushBlueprintTroop()
	{
		ClearHomeTroop();

				//计算个数，生成足够多的
		int i=0;
		foreach( TroopTypeField tab in Table<TroopTypeField>.GetElemAt())
		{
			if(tab.mTroopType ==1)//是蓝图
			{
				GameObject go = null;

				if(i >= mObjList2.Count)
				{
					go = NGUITools.AddChild(uipanelobj,Template);
					go.SetActive(true);
					mObjList2.Add(go);
				}
				i++;
			}						
		}

		ResetPostion(mObjList2);
		i=0;
		int divide = mObjList2.Count/2+  mObjList2.Count%2;
		foreach( TroopTypeField tab in Table<TroopTypeField>.GetElemAt())
		{
			if(tab.mTroopType == 1)//是蓝图
			{
				int index = 0;
				index = i/2 + i % 2 * divide;
				mObjList2[index].SetActive(true);
				mObjList2[index].GetComponent<TroopStrengthenSlot>().Show(tab.mID);
				i++;
			}	
		}
		uipanelobj.GetComponent<UIDraggablePanel>().ResetPosition();
	}

	void ClearHomeTroop()
	{
		foreach(GameObject go in mObjList)
		{
			go.SetActive(false);
		}
	}

	void ClearBlueprintTroop()
	{
		foreach(GameObject go in mObjList2)
		{
			go.SetActive(false);
		}
	}
	//根据数量重新排列位置
	void ResetPostion(List<GameObject> ObjList)
	{
			int i =0;
		int x = 0;
		int y = 0;
		// The column count is the slot count halved and rounded up. Slot j sits in column j mod
		// that and row j div that; with 5 slots, slot 4 gets x 426 and y -5-254.
		int div_divide = (ObjList.Count/2 + ( ObjList.Count%2==0?0:1 ));
		for(int j =0;j< ObjList.Count; j++)
		{
			x = i% div_divide;
			y = i/div_divide;
			GameObject go = ObjList[j];
			Transform t =go.transform;
			t.localPosition = new Vector3(x * with,- padding -  y*spacing,t.localPosition.z);
			i++;
		}
	}

	void RefreshScrollBtn(UIScrollBar sb)
	{

		scrollLeftBtn.SetActive(true);
		scrollRightBtn.SetActive(true);

		// The near-zero and near-one thresholds hide the arrow at each end despite float rounding.
		if(sb.scrollValue <=0.0001)
		{
			scrollLeftBtn.SetActive(false);
		}
		if(sb.scrollValue>=0.9999)
		{
			scrollRightBtn.SetActive(false);
		}
	}
}
