/*
 * Parses one dialogue description row of nine columns keyed by ID, prefixing the atlas name with
 * Game.LanguageText and a slash while keeping name and voice as read.
 */
using System;
using UnityEngine;

public class StoryDescField : Field
{
	public int ID;
	public int nLeft;
	public int mIsPlayer;
	public string strAtlasName;
	public string strName;
	public string strvoice;
	public int mScalX;
	public int mScalY;

	public string strTextDesc;

	static uint count = 9;

	// Key
	public override int GetKey()
	{
		return ID;
	}

	// Count
	public override uint GetCount()
	{
		return count;
	}

	// Parse
	public override bool Parse(string[] fields)
	{
		try
		{
			ID			 = int.Parse(fields[0]);
			nLeft		 = int.Parse(fields[1]);
			mIsPlayer	 = int.Parse(fields[2]);
			strAtlasName = Game.LanguageText + "/" + fields[3];
			strName		 = fields[4];
			strvoice	 = fields[5];
			mScalX		 = int.Parse(fields[6]);
			mScalY		 = int.Parse(fields[7]);
			strTextDesc	 = fields[8];

			// Each '$' in the text column becomes a line break, so "Hi$there" displays on two
			// lines.
			strTextDesc = strTextDesc.Replace('$', '\n');
		}
		catch (Exception ex)
		{
			Debug.LogException (ex);
			return false;
		}

		return true;
	}
}
