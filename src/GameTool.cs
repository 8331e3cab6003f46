/*
 * Static helpers for the UI. They map world points to NGUI positions and format seconds, server
 * times, money and online-status text. They also count days and weeks from server timestamps,
 * convert strings to hex, hashes and byte lists, and lay GameObjects out in a grid. The time
 * helpers add the server time zone from Player as an hour offset to seconds since the Unix epoch.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.Globalization;

public class GameTool : MonoBehaviour
{

    /// <summary>
    /// GetAmountInPayDataString searches pay data text for this key.
    /// </summary>
    private const string keyString = "amount";

    /// <summary>
    /// 得到屏幕坐标中的 NGUI x 坐标
    /// </summary>
    /// <returns></returns>
    public static Vector3 GetUI2DPosByWorld3DPos(Vector3 Pos, int offX = 0, int offY = 0)
    {
        Vector3 v;

        // Viewport coordinates run from 0 to 1, starting at the bottom-left. The steps below move
        // the origin to the centre and scale by Game.UIScreen. For example, x 0.75 with UIScreen.x
        // 1280 gives 0.25 * 1280 = 320, plus offX.
        v = Camera.main.WorldToViewportPoint(Pos);
        float vw_x = 1.0f / 2.0f;
        float vw_y = 1.0f / 2.0f;

        if (v.x < vw_x)
            v.x = 0.0f - (vw_x - v.x);
        else
            v.x -= vw_x;


        if (v.y < vw_y)
            v.y = 0.0f - (vw_y - v.y);
        else
            v.y -= (vw_y);


        v.y = v.y * (float)Game.UIScreen.y;
        v.x = v.x * (float)Game.UIScreen.x;
        v.x += (float)offX;
        v.y += (float)offY;
        return v;
    }

    /// <summary>
    ///     返回格式“0:00:00”
    /// </summary>
    public static string GetStrTimeBySecond(int time)
    {
        // Splits the value into hours, minutes and seconds with integer division, then pads each
        // to two digits. For example, 3725 gives "01:02:05", and 100 or more hours print in full.
        int h = 0;

        if (time >= 3600)
        {
            h = Mathf.FloorToInt(time / 3600);
            time %= 3600;
        }

        int m = 0;

        if (time >= 60)
        {
            m = Mathf.FloorToInt(time / 60);
            time %= 60;
        }

        string srtTime = string.Empty;

        if (h >= 10)
            srtTime = srtTime + h + ":";
        else
            srtTime = srtTime + "0" + h + ":";

        if (m >= 10)
            srtTime = srtTime + m + ":";
        else
            srtTime = srtTime + "0" + m + ":";


        if (time >= 10)
            srtTime = srtTime + time;
        else
            srtTime = srtTime + "0" + time;


        return srtTime;
    }

    /// <summary>
    ///     返回格式“00:00”
    /// </summary>
    public static string GetStrMSTimeBySecond(int time)
    {
        // Whole hours are dropped, so 3725 becomes 125 and prints "02:05".
        if (time >= 3600)
            time %= 3600;

        int m = 0;

        if (time >= 60)
        {
            m = Mathf.FloorToInt(time / 60);
            time %= 60;
        }

        string srtTime = string.Empty;

        if (m >= 10)
            srtTime = srtTime + m + ":";
        else
            srtTime = srtTime + "0" + m + ":";


        if (time >= 10)
            srtTime = srtTime + time;
        else
            srtTime = srtTime + "0" + time;


        return srtTime;
    }

    /// <summary>
    ///     返回格式“xx:00:00”
    /// </summary>
    public static string GetStrMSTimeBySecondEx(int time)
    {
        int h = 0;

        if (time >= 3600)
        {
            h = Mathf.FloorToInt(time / 3600);
            time %= 3600;
        }

        int m = 0;

        if (time >= 60)
        {
            m = Mathf.FloorToInt(time / 60);
            time %= 60;
        }

        string srtTime = string.Empty;

        // Zero hours print as "00:", so 45 gives "00:00:45". The output matches
        // GetStrTimeBySecond.
        if (h >= 10)
            srtTime = h + ":";
        else if (h != 0)
            srtTime = "0" + h + ":";
        else
            srtTime = "00:";

        if (m >= 10)
            srtTime = srtTime + m + ":";
        else
            srtTime = srtTime + "0" + m + ":";


        if (time >= 10)
            srtTime = srtTime + time;
        else
            srtTime = srtTime + "0" + time;


        return srtTime;
    }

    /// <summary>
    ///     返回格式“Color”
    /// </summary>
    public static Color StringToColor(string strColor)
    {
        // Parses the string as hex and uses only its low 24 bits, so "FF8000" gives r 1, g 128/255
        // and b 0. Alpha is always 1.
        int iRGB = Int32.Parse(strColor, NumberStyles.HexNumber);
        int r = (iRGB >> 16) & 0xff;
        int g = (iRGB >> 8) & 0xff;
        int b = iRGB & 0xff;
        return new Color()
        {
            r = r / 255.0f,
            g = g / 255.0f,
            b = b / 255.0f,
            a = 1f
        };
    }

    public static Vector3 GetBackgroundRotate(int nIndex)
    {
        // Cycles through four flips by index, so 5 % 4 = 1 gives a 180 degree turn about y. A
        // negative index leaves a negative remainder and falls to the default, which means no
        // rotation.
        int nr = nIndex % 4;
        switch (nr)
        {
            case 3:
                return new Vector3(180.0f, 0.0f, 0.0f);
            case 2:
                return new Vector3(180.0f, 180.0f, 0.0f);
            case 1:
                return new Vector3(0.0f, 180.0f, 0.0f);
            case 0:
                return new Vector3(0.0f, 0.0f, 0.0f);
            default:
                return new Vector3(0.0f, 0.0f, 0.0f);
        }
    }

    public static List<int> ListToCol(List<int> numbers,int nRow)
    {
        // Reads numbers as rows of nRow items and returns them column by column, with count being
        // the number of rows rounded up. With 1..5 and nRow 2, the result is 1,3,5,2,4. nRow must
        // not be 0.
        int count = ((numbers.Count / nRow) );
        if (numbers.Count % nRow != 0)
            count++;

        List<int> ret = new List<int>();
        for(int i = 0;i<nRow;i++)
        {
            for (int k = 0; k < count; k++)
            {
                int index = k * nRow + i;
                // The last row can be short, and its missing slots are skipped.
                if (index >= numbers.Count)
                    break;
                ret.Add(numbers[index]);
            }
        }

       
        return ret;
    }

    /// <summary>
    ///     聊天内容自动换行
    /// </summary>
    /// <returns></returns>
    public static string CharFeedLine(string strLine, int nEachRowCount)
    {
        // Odd row lengths round up to even, so 5 becomes 6.
        if (nEachRowCount % 2 != 0)
        {
            nEachRowCount += 1;
        }
        // The loop re-reads Length on each pass, so it also walks the characters added by Insert.
        for (int iIndex = 1; iIndex < strLine.Length; iIndex++)
        {
            if (iIndex % nEachRowCount == 0)
            {
                strLine = strLine.Insert(iIndex, "\n");
            }
        }

        return strLine;
    }

    /// <summary>
    /// Loads the atlas named strImgSet through Prefabs.Load, then selects strImg within it.
    /// </summary>
    public static void SetSpriteImg(UISprite uiSprite, string strImgSet, string strImg)
    {
        uiSprite.atlas = Prefabs.Load<UIAtlas>(strImgSet);
        uiSprite.spriteName = strImg;
    }

    public static void SetImgGray(UISprite uiSprite, bool bGray)
    {
        uiSprite.SetGray(bGray);
    }

    /// <summary>
    ///     四舍五入转成int
    /// </summary>
    /// <returns></returns>
    public static int FloatToInt(float f)
    {
        // Truncates, then adds one when the fraction is 0.5 or more. For example, 2.5 gives 3 and
        // 2.49 gives 2.
        int n = (int)f;
        if (f - n < 0.5f)
            return n;

        return n + 1;
    }

    /// <summary>
    ///     c++系统时间-》系统时间
    /// </summary>
    public static System.DateTime ConvertTime(uint nCppTime, sbyte timezone)
    {
        // timezone is added as whole hours, so 3600 with timezone 8 lands nine hours after the
        // epoch.
        double dSeconds = Convert.ToDouble(nCppTime);
        System.DateTime utcTime = new System.DateTime(1970, 1, 1).AddSeconds(dSeconds);
        System.DateTime localTime = utcTime.AddHours(timezone);
        return localTime;
    }

    /// <summary>
    ///     uint转DateTime再转换成该年的第几周
    /// </summary>
    /// <param name="uCTime"></param>
    /// <param name="timezone"></param>
    /// <returns></returns>
    public static int GetWeekOfYear(uint uCTime, sbyte timezone)
    {
        System.DateTime curTime = ConvertTime(uCTime, timezone);
        System.DateTime firstDay = System.DateTime.Parse(curTime.Year + "-1-1");
        int nFirstWeekDay = Convert.ToInt32(firstDay.DayOfWeek);
        int nDayOfYear = curTime.DayOfYear;
        int nWeek = 0;

        // DayOfWeek counts Sunday as 0, so remapping it to 7 gives Monday 1 through Sunday 7, and
        // weeks start on Monday.
        if (nFirstWeekDay == 0)
            nFirstWeekDay = 7;

        // Removes the first, partial week up to its Sunday. If the year starts on a Wednesday (3),
        // 5 days are removed: day 5 becomes 0 (week 1), day 6 becomes 1 (week 2) and day 13
        // becomes 8 (week 3).
        nDayOfYear -= 7 - nFirstWeekDay + 1;

        if (nDayOfYear <= 0)
            nWeek = 1;
        else if (nDayOfYear % 7 == 0)
            nWeek += nDayOfYear / 7 + 1;
        else
            nWeek += nDayOfYear / 7 + 2;

        return nWeek;
    }


    /// <summary>
    ///     2013.9.23以来的第几天
    /// </summary>
    /// <returns></returns>
    public static int GetDayCount(uint uTime)
    {
        if (uTime == 0)
            return 0;

        uint nDay = 0;
        // The base moves earlier by the server time zone in hours, so each day boundary shifts by
        // the same offset.
        uint nFirstSunTime = 1379894400 - (uint)Player.GetCurServerTimeZone() * 3600; //2013.9.23 00:00
        uint nDayTime = 60 * 60 * 24;
        // Counts whole days past the base, plus one, so the base second is day 1 and base + 86400
        // is day 2.
        uint nChaTime = uTime - nFirstSunTime;
        if (nChaTime < 0)
            return -1;

        //2013.9.23刚好第一天
        nDay = (nChaTime / nDayTime) + 1;

        return (int)nDay;
    }

    /// <summary>
    ///     2013.9.23以来的第几周
    /// </summary>
    /// <returns></returns>
    public static uint GetWeekCount(uint uTime)
    {
        // Uses the same base as GetDayCount with 604800-second weeks. The base week is week 1.
        uint nFirstSunTime = 1379894400 - (uint)Player.GetCurServerTimeZone() * 3600; //2013.9.23 00:00
        uint nDayTime = 60 * 60 * 24;
        uint nOneWeekTime = 7 * nDayTime;

        uint nCurTime = uTime;
        uint nChaTime = nCurTime - nFirstSunTime;
        if (nChaTime < 0)
            return 0;

        //2013.9.23刚好第一天
        uint nWeek = ((nChaTime / nOneWeekTime) + 1);

        return nWeek;
    }

    public static Vector3 ConvertPoint(Camera cam, Vector3 vec3D)
    {
        // Unlike GetUI2DPosByWorld3DPos, the origin stays at the bottom-left, and x is scaled from
        // UIScreen.y and the screen size rather than from UIScreen.x.
        Vector3 tmpPoint = cam.WorldToViewportPoint(vec3D);

        tmpPoint.y = tmpPoint.y * Game.UIScreen.y;
        tmpPoint.x = tmpPoint.x * (Game.UIScreen.y / Screen.height * Screen.width);

        return tmpPoint;
    }

    /// <summary>
    /// 显示调试;
    /// </summary>
    public static void ShowCommonDebug(DebugType debugType, string strDebug)
    {
        // bShow is fixed to true, so every call logs strDebug as a Unity warning.
        bool bShow = true;

        if(bShow)
        {
            UnityEngine.Debug.LogWarning(strDebug);
        }
    }

    public static string FormatMoney(int Money)
    {
        string strText = string.Empty;

        //小于千钱就跳过
        int tmp;
        if (Money < 1000)
        {
            return strText + Money;
        }

        // Integer division truncates: 1234 gives "1.23K", 1050 gives "1.05K", and 1005 gives "1K".
        // Only two decimals show, and trailing zeros are dropped, so 1500 shows "1.50" as "1.50"→
        // "1.50" becomes "1.50"? No: 1500 gives tmp 50 and shows "1.50K".
        strText += (Money / 1000);

        // Adds the hundredths of a thousand as two digits, so 12345 gives tmp 34 and "12.34K", and
        // 999999 gives "999.99K".
        tmp = (Money % 1000) / 10;
        if (tmp > 0) strText += ("." + tmp.ToString("00"));

        strText += "K";
        return strText;
    }

	public static string GetMd5Hash(string input)  
    {  
        // The bytes come from Encoding.Default. The result is 32 lowercase hex characters.
        MD5 md5Hasher = MD5.Create();
		byte[] data = md5Hasher.ComputeHash(Encoding.Default.GetBytes(input)); 

        // 用16进制字符串创建一个新的StringBuilder instance
        StringBuilder sBuilder = new StringBuilder();  

        // 循环每一个字节，同时格式化为16进制字符串  
        for (int i = 0; i < data.Length; i++)  
        {  
            // ToString("x2")格式化为16进制,例如 b将会用"0b"表示
            sBuilder.Append(data[i].ToString("x2"));  
        }  

        // 返回字符串  
        return sBuilder.ToString();  
    } 

    public static string GetStringBy16(uint uGUID)
    {
        return string.Format("{0:x}", uGUID).ToUpper();
    }

    public static uint GetintByString(string str)
    {
        // Accepts bare hex digits only, so "FF" gives 255, while a "0x" prefix or other text
        // throws.
        return uint.Parse(str, System.Globalization.NumberStyles.AllowHexSpecifier);        
    }

    /// <summary>
    /// 把需要存储名字加密,如:PlayerPrefs的i,
    /// </summary>
    /// <param name="szString"></param>
    /// <returns></returns>
    public static uint MyCRC(string szString)
    {
        if (szString == null || szString == string.Empty)
            return 0;

        // Starts at all ones, then for each byte multiplies by 33 and adds the byte. uint
        // arithmetic wraps, so long strings still give a value.
        uint uHashCode = 0xFFFFFFFF;

        byte[] uByter = Encoding.Default.GetBytes(szString);
        for (int iIndex = 0; iIndex < uByter.Length; iIndex++)
        {
            uHashCode = (uHashCode * 33) + uByter[iIndex];
        }

        return uHashCode;

    }

    public static string GetRedText()
    {
        // This is an NGUI colour tag, in [RRGGBB] form, that tints the text after it.
        return "[FF4C4C]";
    }

    public static string GetGreenText()
    {
        return "[00FF00]";
    }       

    public static bool IsEquipTabID(int aiTabId)
    {
        return aiTabId >= 100000;        
    }

    public static uint GetAmountInPayDataString(string str)
    {
        uint count = 0;
        // Skips the key and the next three characters, then reads up to the next double quote, so
        // "amount":"120" gives 120. Text that fails to parse gives 0.
        int start = str.IndexOf(keyString) + keyString.Length + 3;
        int len = str.Substring(start).IndexOf('\"');
        string numStr = str.Substring(start, len);
        uint.TryParse(numStr, out count);
        return count;
    }

    public static byte[] GetStringByUnicode(string str)
    {
        return System.Text.Encoding.Unicode.GetBytes(str);
    }

    public static byte[] GetStringByUTF8(string str)
    {
        return System.Text.Encoding.UTF8.GetBytes(str);
    }

    public static string GetStringByUnicodeStr(string str)
    {
        if (string.IsNullOrEmpty(str))
            return string.Empty;
        string bt = string.Empty;
        // Writes the UTF-16 little-endian bytes as decimals split by '|', so "A" gives "65|0".
        foreach (byte b in GetStringByUnicode(str))
        {
            if (!string.IsNullOrEmpty(bt))
                bt += "|";
            bt += b;
        }
        return bt;
    }

    public static string GetUnicodeByString(byte[] uUnicode)
    {
        return System.Text.Encoding.Unicode.GetString(uUnicode, 0, uUnicode.Length);
    }

    public static string GetUTF8eByString(byte[] uUnicode)
    {
        return System.Text.Encoding.UTF8.GetString(uUnicode, 0, uUnicode.Length);
    }

    public static string GetUnicodeStrByString(string UnicodeStr)
    {
        if (string.IsNullOrEmpty(UnicodeStr))
            return string.Empty;
        // Reverses GetStringByUnicodeStr, turning "65|0" back into "A". Any part that is not a
        // number from 0 to 255 makes byte.Parse throw.
        string[] strByte = UnicodeStr.Split('|');
        byte[] UnicodeByte = new byte[strByte.Length];
        for (int i = 0; i < strByte.Length; i++)
        {
            UnicodeByte[i] = byte.Parse(strByte[i]);
        }

        return System.Text.Encoding.Unicode.GetString(UnicodeByte, 0, UnicodeByte.Length);
    }

    //返回离线提示语;
    public static string GetOnLineTipsByTime(uint auTime, bool bNewStr)
    {
        string strTips = string.Empty;

        uint uCurTime = Player.GetCurServerTime();

        if (uCurTime < auTime)
            uCurTime = auTime;
        uint uChaTime = uCurTime - auTime;

        uint oneHour = 60 * 60;
        // A value of 0 gets the updating text. Otherwise the gap picks one of four bands: within
        // an hour, within a day (floored hours), within 30 days (floored days), or older. A last
        // time in the future counts as zero.
        if(auTime == 0)
        {
            strTips = StrDicField.GetStr(STRDIC_TYPE.OnLineTimeUpdateing);
        }
        else if (uChaTime <= oneHour)
        {
           if(bNewStr)
                strTips = StrDicField.GetStr(STRDIC_TYPE.OnLineTimeState5);
           else
                strTips = StrDicField.GetStr(STRDIC_TYPE.OnLineTimeState1);
        }
        else if(uChaTime <= oneHour * 24)
        {
            uint uHour = uChaTime / oneHour;
            if(bNewStr)
                strTips = string.Format(StrDicField.GetStr(STRDIC_TYPE.OnLineTimeState6), uHour);
            else
                strTips = string.Format(StrDicField.GetStr(STRDIC_TYPE.OnLineTimeState2), uHour);
        }
        else if (uChaTime <= oneHour * 24 * 30)
        { 
            uint uDay = uChaTime / (oneHour * 24);
            if(bNewStr)
               strTips = string.Format(StrDicField.GetStr(STRDIC_TYPE.OnLineTimeState7),uDay);
            else
                strTips = string.Format(StrDicField.GetStr(STRDIC_TYPE.OnLineTimeState3), uDay);
        }
        else
        {
            if(bNewStr)
                strTips = StrDicField.GetStr(STRDIC_TYPE.OnLineTimeState8);
            else
               strTips = string.Format(StrDicField.GetStr(STRDIC_TYPE.OnLineTimeState4));
        }

        return strTips;
    }

    //按行列排列UI对象;
    public static void UITabReposition(List<GameObject> objList, Vector2 wh, Vector2 whDis, int row)
    {
        // Does nothing when there are fewer objects than one line holds.
        if (objList.Count < row)
            return;

        int nIndex = 0;
        foreach (GameObject obj in objList)
        {
            if (null == obj)
                continue;

            int nCol = nIndex % row;
            int nLine = nIndex / row;
            obj.transform.localPosition = new Vector3(whDis.x * nCol + nCol * wh.x, -whDis.y * nLine - nLine * wh.y, 0.0f);
            nIndex++;
        }
    }

    //返回格式“hh:mm dd/MM/yyyy”;
    public static string GetDateString(uint uTime)
    {
        // Zero-pads month, day, hour and minute, so 9 hours 5 minutes shows as "09:05".
        System.DateTime serverTime = ConvertTime(uTime, Player.GetCurServerTimeZone());

        string strMonth = serverTime.Month.ToString();
        if (serverTime.Month < 10)
            strMonth = "0" + serverTime.Month;

        string strDay = serverTime.Day.ToString();
        if (serverTime.Day < 10)
            strDay = "0" + serverTime.Day;

        string strHour = serverTime.Hour.ToString();
        if (serverTime.Hour < 10)
            strHour = "0" + serverTime.Hour;

        string strMinute = serverTime.Minute.ToString();
        if (serverTime.Minute < 10)
            strMinute = "0" + serverTime.Minute;

        return strHour + ":" + strMinute + " " + strDay + "/" + strMonth + "/" + serverTime.Year;
    }

    //返回uint时间;
    public static uint GetCurDate(uint uTime)
    {
        //注意时区
        System.DateTime serverTime = ConvertTime(uTime,Player.GetCurServerTimeZone());

        int nFirstPart = serverTime.Year % 100;
        int nSecondPart = serverTime.Month;
        int nThirdPart = serverTime.Day;

        // Packs the two-digit year, month and day as decimal yyMMdd, so within one century later
        // days give larger numbers.
        return (uint)(nFirstPart * 10000 + nSecondPart * 100 + nThirdPart);
    }

    /// <summary>
    /// ITween本身有误差,如ItweenPlay,最终的值比预定的值要大,所以加上Apporoximately
    /// 对float的一种误差比较法.
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static bool Approximately(float a, float b)
    {
        // The tolerance is strict: 1.0 and 1.0009 match, but 1.0 and 1.002 do not.
        return Mathf.Abs(a - b) < 0.001;
    }
}
