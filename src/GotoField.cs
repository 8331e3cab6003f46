/*
 * Parses a jump target row in fixed column order. IDs and type numbers are read as integers, the
 * game state is kept as a raw string, and the UI path gets the language folder in front.
 */
using System;

public class  GotoField : Field
{
    public int mGotoID;         // 编号
    public int mType;           // 使用类型
    public int mMapID;          // 主要地图编号
    public int mnTransferID;    // 主要传送点编号
    public int mBuildType;      // 建筑类型
    public string mGameState;   // 游戏状态
    public string mPathUI;      // 界面路径
    public int mnActivityID;    // 活动编号
    public int mJumpUIParam;    // 关联UI标签页 参数

    private static uint count = 5 * 2;
    public override int GetKey()
    {
        return mGotoID;
    }

     public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            int nIndex = 0;
            
            mGotoID = Int32.Parse(fields[nIndex++]);        
            mType = Int32.Parse(fields[nIndex++]);          
            mMapID = Int32.Parse(fields[nIndex++]);         
            mnTransferID = Int32.Parse(fields[nIndex++]);   
            mBuildType = Int32.Parse(fields[nIndex++]);
            mGameState = fields[nIndex++];

            // Prefixes the Game.LanguageText value current at parse time. For example, a column
            // "UI/Shop" becomes LanguageText + "/UI/Shop".
            mPathUI = Game.LanguageText + "/" + fields[nIndex++];
            mnActivityID = Int32.Parse(fields[nIndex++]);
            mJumpUIParam = Int32.Parse(fields[nIndex++]);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);

            return false;
        }
        return true;
    }

}
