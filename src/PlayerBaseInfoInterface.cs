/*
 * Stores the chosen main ship's GUID in the team data and writes the main ship table id into the
 * troop slot at mMainShipIndex. GetCurrency reads currency counts directly from PlayerBase.
 */
using UnityEngine;

public class PlayerBaseInfoInterface : MonoBehaviour
{
    // 设置主战船
    public static void SetTeamShip(GUID guid)
    {
        Player.PlayerBase.TeamData.mMainShipGUID = guid;

        int nShipIndex = (int)Player.PlayerBase.TeamData.mMainShipIndex;

        Player.PlayerBase.TeamData.Troop[nShipIndex] = (uint)Player.MainShipTabID;
    }

    //offline 暂时保持和msic中得接口一致，为了减少单机客户端不用修改逻辑代码
    public static uint GetCurrency(CurrencyType nType)
    {
        return Player.PlayerBase.GetCurrencyCount(nType);
    }
}
