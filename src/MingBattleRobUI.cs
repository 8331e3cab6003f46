/*
 * Fills the result panel shown after robbing a mining point. Show looks the point up by ID and
 * sets both resource icons from the currency row of its first output. It writes the point's stock
 * and the player's rob attempts left today. A win shows the robbed amount passed in and a message
 * naming the point's owner. A loss shows 0 and the fail message, also naming the owner.
 */
using UnityEngine;

public class MingBattleRobUI : MonoBehaviour
{
    public UILabel uiWinTip;
    public UILabel uiRobRes;
    public UILabel uiLeftRes;
    public UILabel uiTodayRobTimes;
    public UISprite uiResIconRob;
    public UISprite uiResIconLeft;
    
    public void Show(uint nPtID, bool bWin, uint nRobCount)
    {
        MiningPoint pData = Singleton<MiningManager>.Instance().GetMiningPoint(nPtID);

        // An unknown point ID leaves every label unchanged.
        if (pData == null)
            return;
        
        MiningPointOut outData = pData.GetFirstOutPut();

        CurrencyField res = Table<CurrencyField>.GetField((int)outData.mOutType);

        uiResIconRob.gameObject.AddComponent<SpriteLoader>();
        uiResIconRob.gameObject.GetComponent<SpriteLoader>().atlasPath = res.mStrAtlas;
        uiResIconRob.gameObject.GetComponent<SpriteLoader>().spriteName = res.mStrSpriteName;

        uiResIconLeft.gameObject.AddComponent<SpriteLoader>();
        uiResIconLeft.gameObject.GetComponent<SpriteLoader>().atlasPath = res.mStrAtlas;
        uiResIconLeft.gameObject.GetComponent<SpriteLoader>().spriteName = res.mStrSpriteName;

        uiLeftRes.text = string.Empty + pData.mStock;
        // Remaining rob attempts come from the player's capture data, not from the battle command.
        uint itimes = Player.PlayerBase.mCapture.GetRobLeaveTimesToday();
        uiTodayRobTimes.text = string.Empty + itimes;

        if (bWin)
        {
            string strTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.MiningRobWin).mStrContent;
            uiWinTip.text = string.Format(strTip, pData.GetOwnerName());

            // nRobCount is the amount the caller took from Player.TempData.
            uiRobRes.text = string.Empty + nRobCount;
        }
        else
        {
            string strTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.MiningRobFail).mStrContent;
            uiWinTip.text = string.Format(strTip, pData.GetOwnerName());

            // A loss always shows zero, whatever count the caller passed.
            uiRobRes.text = "0";
        }       
    }
}
