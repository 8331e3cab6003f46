/*
 * Holds one monster-AI condition row. Parse reads nine columns, pairs '|'-separated start and end
 * values into TimeSeg entries, and collects '|'-separated byte values into RequireRandNum. Any
 * parse error is logged and the row is rejected.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MonsterAIField : Field{

    /// AI ID
    public int ID;

    /// 起效等级
    public int RequireLevel;

    /// 起效关卡
    public int RequireStoryProgress;

    /// 起效距离
    public uint RequireDistance;

    /// 起效指挥官技能
    public uint RequireCmdSkill;

    /// 起效主线任务进度
    public uint RequireMission;

    /// <summary>
    /// One TimeSeg for each index where both the start part and the end part are non-empty.
    /// </summary>
    public List<TimeSeg> timeSegs = new List<TimeSeg>();

    /// <summary>
    /// Byte values from column 8, one for each '|' part.
    /// </summary>
    public List<byte> RequireRandNum = new List<byte>();

	public override int GetKey()
	{
		return ID;
	}

	static uint count = 9;
	public override uint GetCount()
	{
		return count;
	}

	public override bool Parse(string[] fields)
	{
		try
		{
			ID = int.Parse(fields[0]);
            string strRequestStartTime = fields[1];
            string strRequestEndTime = fields[2];
            RequireLevel = int.Parse(fields[3]);
            RequireStoryProgress = int.Parse(fields[4]);
            RequireDistance = uint.Parse(fields[5]);
            RequireCmdSkill = uint.Parse(fields[6]);
            RequireMission = uint.Parse(fields[7]);
            string strRequestRandNum = fields[8];

            string[] strStartTimes = strRequestStartTime.Split('|');
            string[] strEndTimes = strRequestEndTime.Split('|');
            // The start list drives the loop. An end list shorter than it throws and rejects the
            // row, while pairs with an empty side are skipped rather than failing.
            for (int i = 0; i < strStartTimes.Length; i++)
            {
                if (!string.IsNullOrEmpty(strStartTimes[i]) && !string.IsNullOrEmpty(strEndTimes[i]))
                {
                    TimeSeg timeseg = new TimeSeg(uint.Parse(strStartTimes[i]), uint.Parse(strEndTimes[i]));
                    timeSegs.Add(timeseg);
                }
            }

            string[] strRequestRandNums = strRequestRandNum.Split('|');
            // Spaces, tabs and line-break characters are trimmed from both ends so padded tokens
            // still parse. An empty token or a value above 255 throws.
            char[] charsToTrim = { '\n', '\t', ' ', '\r' };
            foreach (string str in strRequestRandNums)
            {
                string token = str.TrimStart(charsToTrim);
                token = token.TrimEnd(charsToTrim);
                RequireRandNum.Add(byte.Parse(token));
            }
            
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		return true;
	}

    
}
