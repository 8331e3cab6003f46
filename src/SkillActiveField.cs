/*
 * Turns one row of 33 text columns into a skill's active data, keyed by skill ID. Column 0 is the
 * ID, columns 1 to 15 hold five (check type, ship type, number) triples, column 16 is the
 * main-ship eye attribute and columns 17 to 32 hold eight (attribute, number) pairs. Any parse
 * failure is logged and reported by returning false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillActiveField : Field
{
    /// <summary>
    /// Equals the number of columns Parse reads: 1 + 5×3 + 1 + 8×2 = 33.
    /// </summary>
    private const uint count = 33;
    public const int MAX_ACTIVE_PARAM_COUNT = 5;
    public const int MAX_ACTIVE_ATTR_COUNT = 8;

    public int mSkillID = 0;
    public int mMainShipEyeAttrID = 0;
    public struct ActiveParam
    {
        public int mCheckType;			// 检验类型。0、无；1、系数检验；2、数值检验
        public int mShipType;			// 舰船类型， 指定类型的舰船有效，主炮的为“10000”
        public int mNum; 				// “十、百、千、万、十万”位，指数字符数。“个”位，小数点位置（为“0”表示整数显示）。
    } ;

    public List<ActiveParam> ParamList = new List<ActiveParam>();

    public struct ActiveEyeParam
    {
        public int mAttrID;
        public int mNum;
    };

    public List<ActiveEyeParam> EyeParamList= new List<ActiveEyeParam>();


    public override int GetKey()
    {
        return (int)mSkillID;
    }



    public override uint GetCount()
    {
        return count;
    }


    public override bool Parse(string[] fields)
    {
       

        try
        {
            mSkillID = int.Parse(fields[0]);

            int index = 1;
            // Each pass appends to ParamList without clearing it first, so every call to Parse
            // adds five more entries.
            for (int i = 0; i < MAX_ACTIVE_PARAM_COUNT; ++i)
            {
                ActiveParam temp = new ActiveParam();
                temp.mCheckType = int.Parse(fields[index++]);
                temp.mShipType = int.Parse(fields[index++]);
                temp.mNum = int.Parse(fields[index++]);

                ParamList.Add(temp);
            }
            
            // The triples end at column 15, so index is already 16 here; the fixed index names
            // that same position.
            mMainShipEyeAttrID = int.Parse(fields[16]);
            index = 17;
            // Pairs start at column 17: 17/18 fill the first entry and 31/32 fill the eighth.
            for (int i = 0; i < MAX_ACTIVE_ATTR_COUNT; ++i)
            {
                ActiveEyeParam temp = new ActiveEyeParam();
                temp.mAttrID = int.Parse(fields[index++]);
                temp.mNum = int.Parse(fields[index++]);

                EyeParamList.Add(temp);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }

        return true;
    }

}
