/*
 * Detects and masks filtered words and bracketed colour codes in text, and checks names for
 * forbidden symbols. Filter entries are grouped by the first character of their registered string,
 * and a group's entries are tested only when the text contains that character. Each match is
 * replaced by asterisks of the same length, and six-digit hex codes in square brackets are
 * removed. In check-only mode the scan stops at the first hit and returns false.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class SensitiveStrHelp
{
    const char mcReplaceChar = '*';


    public SensitiveStrHelp()
    {

    }

    /// <summary>
    /// Groups are keyed by the first character of the string passed to AddSensitiveStr, while
    /// matching uses each entry's mstrFilter.
    /// </summary>
    static Dictionary<string, List<StrFilterField>> mDataMap = new Dictionary<string, List<StrFilterField>>();
    static char[] mNameSpeSymbols = null;

    public static void AddSensitiveStr(string str, StrFilterField aInstance)
    {
        // Empty strings are skipped, so no group has an empty key.
        if (str.Length <= 0)
        {
            return;
        }

        String sFirstChar = str.Substring(0, 1);
        if (false == mDataMap.ContainsKey(sFirstChar))
        {
            mDataMap.Add(sFirstChar, new List<StrFilterField>());
        }

        mDataMap[sFirstChar].Add(aInstance);
    }

    public static void AddNameSpeSymbol(string str)
    {
        mNameSpeSymbols = str.ToCharArray();
    }

    /// <summary>
    /// Loads the symbol set from the string dictionary on first use. Returns true when no set is
    /// available and false if the text contains any listed symbol.
    /// </summary>
    public static bool CheckNameSpeSymbol(string str)
    {
        if (mNameSpeSymbols == null)
        {
            AddNameSpeSymbol(StrDicField.GetStr(STRDIC_TYPE.StrFilterEx));
        }

        if (mNameSpeSymbols == null)
        {
            return true;
        }

        foreach (char cCode in mNameSpeSymbols)
        {
            if (str.IndexOf(cCode) != -1)
            {
                return false;
            }
        }

        return true;
    }

    public static bool CheckStr(string astrIn)
    {
        string strOut = string.Empty;
        return CheckAndReplaceSensitiveStr(astrIn, out strOut, false);
    }

    public static string ReplaceSensitiveStr(string astrIn)
    {
        string strOut = string.Empty;
        CheckAndReplaceSensitiveStr(astrIn, out strOut, true);
        return strOut;
    }

    public static bool CheckAndReplaceSensitiveStr(string astrIn, out string astrOut)
    {
        return CheckAndReplaceSensitiveStr(astrIn, out astrOut, true);
    }

    static bool CheckAndReplaceSensitiveStr(string astrIn, out string astrOut, bool abReplace)
    {
        bool bIsCorrect = true;
        astrOut = astrIn;

        foreach (KeyValuePair<string, List<StrFilterField>> kvp in mDataMap)
        {
            if (astrOut.Contains(kvp.Key))
            {
                foreach (StrFilterField aSens in kvp.Value)
                {
                    if (astrOut.Contains(aSens.mstrFilter))
                    {
                        bIsCorrect = false;

                        if (!abReplace)
                        {
                            return false;
                        }
                        
                        // Later filters are matched against the already masked text, so the group
                        // and entry order decides how overlapping words get masked.
                        astrOut = astrOut.Replace(aSens.mstrFilter, GetReplaceStr(aSens.mstrFilter));
                    }
                }
            }
        }

        if (!CheckAndReplaceClrStr(astrOut, out astrOut, abReplace))
        {
            bIsCorrect = false;
            if (!abReplace)
            {
                return false;
            }
        }

        return bIsCorrect;
    }

    static bool CheckAndReplaceClrStr(string astrIn, out string astrOut, bool abReplace)
    {
        bool bIsCorrect = true;
        astrOut = astrIn;

        // Matches a bracketed run of exactly six hex digits, e.g. "[ff8800]hi" is reduced to "hi".
        string strClrPattern = "\\[[0-9a-fA-F]{6}\\]";

        if (Regex.IsMatch(astrOut, strClrPattern))
        {
            bIsCorrect = false;

            if (!abReplace)
            {
                return false;
            }

            astrOut = Regex.Replace(astrOut, strClrPattern, string.Empty);
        }

        return bIsCorrect;
    }

    /// <summary>
    /// Builds a string of '*' as long as the input, e.g. "abc" becomes "***".
    /// </summary>
    static string GetReplaceStr(string strIn)
    {
        char[] cDataArr = new char[strIn.Length];
        for (int i = 0; i < strIn.Length; i++)
	    {
		    cDataArr[i] = mcReplaceChar;
	    }
        string strOut = new string(cDataArr);
        return strOut;
    }
}
