/*
 * Parses a 17-column tech unlock row keyed by TechID: money and item costs, building requirements,
 * a time, two icon atlas and image pairs, and a show flag. AtlasDir1 and AtlasDir2 build full
 * atlas paths from a shared folder prefix and the stored icon set names.
 */
using System;
using UnityEngine;

public class TechOpenUpField : Field
{
	// default field count
	const uint count = 17;

	public int TechID;
	public int Money1;
	public int Money2;
	public int Money3;
	public int ItemType1;
	public int ItemNum1;
	public int ItemType2;
	public int ItemNum2;

	public int BuildLv;
	public int BuildTypeEx;
	public int BuildLvEx;
	public int NeedTime;

	public string IconSet1;
	public string IconImg1;
	public string IconSet2;
	public string IconImg2;

	public bool mbShow;

	/// <summary>
	/// The static initializer reads Game.LanguageText once, when the type is initialized, so later
	/// changes to it are not seen by AtlasDir1 or AtlasDir2.
	/// </summary>
	static string mAtlasFolder = Game.LanguageText + "/UI/Icons/Shipicon/";
	public string AtlasDir1 { get { return mAtlasFolder + IconSet1; } }
	public string AtlasDir2 { get { return mAtlasFolder + IconSet2; } }

	// Key
	public override int GetKey()
	{
		return TechID;
	}

	// Count
	public override uint GetCount() { return TechOpenUpField.count; }

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			TechID = int.Parse(fields[0]);
			Money1 = int.Parse(fields[1]);
			Money2 = int.Parse(fields[2]);
			Money3 = int.Parse(fields[3]);
			ItemType1 = int.Parse(fields[4]);
			ItemNum1 = int.Parse(fields[5]);
			ItemType2 = int.Parse(fields[6]);
			ItemNum2 = int.Parse(fields[7]);
			
			BuildLv = int.Parse(fields[8]);
			BuildTypeEx = int.Parse(fields[9]);
			BuildLvEx = int.Parse(fields[10]);
			NeedTime = int.Parse(fields[11]);

			IconSet1 = fields[12];
			IconImg1 = fields[13];
			IconSet2 = fields[14];
			IconImg2 = fields[15];

			// Any positive value shows the entry; 0 or a negative value hides it.
			mbShow = (int.Parse(fields[16]) > 0)?true:false;
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
