/*
 * Parses one 32-column activity row into name, description, images, type, date range, weekday
 * mask, daily time windows, rewards, sort order and an optional guide action. It then hands itself
 * to ActivityMgr.FillActivityField. Columns are read by fixed position. Any exception is logged
 * and Parse returns false, and in that case the manager call never happens.
 */
using UnityEngine;
using System;

public class ActivityField:Field
{
	public enum ActivityType
	{
		eDaily=0,
		eSpecil=1,
	}
	public int ID;
	public int miSaveIdx;
	public string mstrName;
	public string mstrDes;
	public int miOpenLv;
	public string mstrImgSet;
	public string mstrImg;

	public ActivityType mType;
	public int[] marrStartData;
	public int[] marrEndData;
	public byte mbyWeekFlag;
	public int[] marrStartTime;
	public int[] marrContinueTime;
	public int[] marrMoneyType;
	public int[] marrMoneyNum;
	public int[] marrItemType;
	public int[] marrItemNum;
	public int[] marrEquipType;

	public int miSortID;			
	public LeadInfo mLeadInfo;

	private static uint count = 32;

	public override int GetKey() { return ID; }
	public override uint GetCount() { return count; }

	public override bool Parse(string[] fields)
	{
		try
		{
            string[] arrStr = null;
			ID = int.Parse(fields[0]);
			miSaveIdx = int.Parse(fields[1]);
      		mstrName = fields[2];
      		mstrDes = fields[3];
			miOpenLv = int.Parse(fields[4]);
			// Turns literal backslash-n sequences from the table into real line breaks.
			mstrDes = mstrDes.Replace("\\n", "" + '\n');
			// Prefixes the image set with the Game.LanguageText folder.
			mstrImgSet = Game.LanguageText + "/" + fields[5];
            mstrImg = fields[6];
			mType = (ActivityType)int.Parse(fields[7]);
			// Only special activities read the '/'-separated start and end dates. For daily ones,
			// both arrays stay as they were.
			if(mType == ActivityType.eSpecil)
			{
                arrStr = fields[8].Split('/');
				marrStartData = new int[arrStr.Length];
				for(int i=0;i<arrStr.Length;i++)
				{
					marrStartData[i]=int.Parse(arrStr[i]);
				}
                arrStr = fields[9].Split('/');
				marrEndData = new int[arrStr.Length];
				for(int i=0;i<arrStr.Length;i++)
				{
					marrEndData[i]=int.Parse(arrStr[i]);
				}
			}
			// "-1" sets all eight bits. Otherwise each '|' entry n sets bit n, with "7" mapped to
			// bit 0. For example, "1|3|7" gives 0x02|0x08|0x01 = 0x0B.
			if(fields[10] == "-1")
			{
				mbyWeekFlag = 0xff;
			}
			else
			{
				mbyWeekFlag = 0x00;
                arrStr = fields[10].Split('|');
				for(int i=0;i<arrStr.Length;i++)
				{
					if(arrStr[i]=="7")
					{
						mbyWeekFlag |= 0x01;
					}
					else
					{
                        mbyWeekFlag |= (byte)(0x01 << int.Parse(arrStr[i]));
                    }
				}
			}
			// "-1" yields one window with start 0 and length 1440, and column 12 is then not read.
			if(fields[11] == "-1")
			{
				marrStartTime = new int[1];
				marrStartTime[0]=0;
				marrContinueTime = new int[1];
				marrContinueTime[0]=1440;
			}
			else
			{
                arrStr = fields[11].Split('|');
				marrStartTime = new int[arrStr.Length];
				for(int i=0;i<arrStr.Length;i++)
				{
					marrStartTime[i]=int.Parse(arrStr[i]);
				}
                arrStr = fields[12].Split('|');
				// With fewer lengths than start times, the first length is used for all of them.
				// For example, starts "8|12|18" with length "60" give [60,60,60]. Otherwise one
				// length is kept per entry, including any extras.
				if(arrStr.Length < marrStartTime.Length)
				{
					marrContinueTime = new int[marrStartTime.Length];
					for(int i=0;i<marrStartTime.Length;i++)
					{
						marrContinueTime[i]=int.Parse(arrStr[0]);
					}
				}
				else
				{
					marrContinueTime = new int[arrStr.Length];
					for(int i=0;i<arrStr.Length;i++)
					{
						marrContinueTime[i]=int.Parse(arrStr[i]);
					}
				}
			}
			
			// Columns 13–20 are four money type/amount pairs, 21–24 are two item pairs, and 25–26
			// are two equipment types.
			marrMoneyType = new int[4];
			marrMoneyNum = new int[4];
			for(int i=0;i<4;i++)
			{
				marrMoneyType[i]=int.Parse(fields[13+i*2]);
				marrMoneyNum[i]=int.Parse(fields[13+i*2+1]);
			}
			marrItemType = new int[2];
			marrItemNum = new int[2];
			for(int i=0;i<2;i++)
			{
				marrItemType[i]=int.Parse(fields[21+i*2]);
				marrItemNum[i]=int.Parse(fields[21+i*2+1]);
			}
			marrEquipType = new int[2];
			for(int i=0;i<2;i++)
			{
				marrEquipType[i]=int.Parse(fields[25+i]);
			}
			miSortID = int.Parse(fields[27]);
			// Column 28 picks the guide. With 1, type and index come from columns 29–30. With 2, a
			// path comes from 29, an int from 30, and a language-prefixed string from 31. Any
			// other value leaves mLeadInfo unchanged.
			int nIdxType = int.Parse(fields[28]);
            if (nIdxType == 1)
            {
                Lead_GoTarget clsInfo = new Lead_GoTarget();
                int nType = int.Parse(fields[29]);
                int nIndex = int.Parse(fields[30]);
                clsInfo.Init(nType, nIndex);
                mLeadInfo = clsInfo;
            }
            else if (nIdxType == 2)
            {
                Lead_OpenUI clsInfo = new Lead_OpenUI();
                string strPath = fields[29];
                int nInt = int.Parse(fields[30]);
                string strIngore = Game.LanguageText + "/" + fields[31];
                clsInfo.Init(strPath, nInt, strIngore);
                mLeadInfo = clsInfo;
            }
			ActivityMgr.FillActivityField(this);
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
			return false;
		}
		return true;
	}
}
