/*
 * Groups small shared types. A serializable class pairs a language with 17 font slots. A list
 * merges entries keyed by kind and ID by adding their amounts. A component has static methods that
 * return fixed color strings.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FontArray
{
	public Language langType;
	public UIFont[] fontArray = new UIFont[17];
}

public class ComplexItemListStruct  
{
	public enum ComplexType
	{
		eUnknow = 0,
		eItem,
		eEquip,
		eMoney,
	}
	
	public class ComplexItem
	{
		public void Clear()
		{
			meType = ComplexType.eUnknow;
			miType = 0;
			miValue = 0;
		}
		
		public ComplexType meType;
		public int miType;
		public int miValue;
	}
	
	List<ComplexItem> mList = new List<ComplexItem>();
	
	/// <summary>
	/// Searches linearly for the first entry with the same kind and ID. A match adds ainum,
	/// negatives included, and nothing is removed at zero; otherwise a new entry is appended.
	/// </summary>
	public void  AddComplexItem(  ComplexType atype,  int aitype,  int ainum)
	{
		foreach( ComplexItem ci in mList)
		{
			if ( ci.meType == atype && ci.miType == aitype)
			{
				ci.miValue += ainum;
				return;
			}
		}
		
		AddNewComplexItem( atype, aitype, ainum);

	}
	
	public void  AddMoney(  int atype,  int num)
	{
		AddComplexItem( ComplexType.eMoney, atype, num);
	}
	
	public void  AddItem(  int atype,  int num)
	{
		AddComplexItem( ComplexType.eItem,  atype,  num);
	}
	
	public void  AddEquip( int atype)
	{
		AddComplexItem( ComplexType.eEquip,  atype,  1);
	}
	
	public void  AddEquip( int atype, int num)
	{
		AddComplexItem( ComplexType.eEquip,  atype,  num);
	}
	
	/// <summary>
	/// Appends without merging, so direct calls can create duplicates, and AddComplexItem then
	/// updates only the first of them.
	/// </summary>
	public void AddNewComplexItem( ComplexType atype, int aitype, int ainum)
	{
		ComplexItem ci = new ComplexItem();
		ci.meType = atype;
		ci.miType = aitype;
		ci.miValue = ainum;
		mList.Add( ci);		
	}
	
	/// <summary>
	/// Returns the live list, so changes made by the caller affect this object.
	/// </summary>
	public List< ComplexItem> GetList()
	{
		return mList;
	}
	
	/// <summary>
	/// Builds a new list, but it holds the same item objects as mList.
	/// </summary>
	public List< ComplexItem> GetList( ComplexType atype)
	{
		
		List< ComplexItem> resList = new List<ComplexItem>();
		foreach( ComplexItem item in mList)
		{
			if ( item.meType == atype)
			{
				resList.Add(item);
			}
		}
		
		return resList;
	}
	
	
	public void  Clear()
	{
		mList.Clear();
	}
	
	
	
}

public class SysCommonConfig : MonoBehaviour{
	
	public static string NoEnoughMoenyFontColor(){
		return "0xff";
	}
	public static string NoEnoughTimeFontColor(){
		return "0xff";
	}
}
