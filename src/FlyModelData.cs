/*
 * Static registry of the spawned flying models, shared by every caller; Clear destroys the models
 * and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyModelData : MonoBehaviour
{
	public static List<GameObject> mFlyObjList = new List<GameObject>();
	
	public static void Clear()
	{
		foreach (GameObject obj in mFlyObjList)
		{
			Destroy(obj);
		}
		
		mFlyObjList.Clear();
	}
	
	public static void Add(GameObject obj)
	{
		mFlyObjList.Add(obj);
	}
	
	public static void SetActive(bool bActive)
	{
		foreach (GameObject obj in mFlyObjList)
		{
			if (obj == null)
				continue;
			
			obj.SetActive(bActive);
		}
	}
	
	/// <summary>
	/// Removes the first model whose FlyModel.mNumber matches, without destroying it; the break
	/// ends the loop right after the list changes.
	/// </summary>
	public static void Remove(int nNum)
	{
		foreach (GameObject obj in mFlyObjList)
		{
			if (obj == null)
				continue;
			
			if (obj.GetComponent<FlyModel>().mNumber == nNum)
			{
				mFlyObjList.Remove(obj);
				break;
			}
		}
	}
	
	
	
}
