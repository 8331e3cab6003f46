/*
 * Fills the result panel shown after a capture battle on a mining point. Show looks the point up
 * by ID and takes the currency row of the point's first output. That row drives both resource
 * icons and the output name, and the point's stock and output percent go into their labels. A win
 * shows a message naming the point plus a protection tip built from a configured time. A loss
 * shows a message naming the capturing player and hides the protection tip.
 */
using UnityEngine;

public class MineBattleCaptureUI : MonoBehaviour
{
    public UILabel uiWinTip;
    public UILabel uiOutputName;
    public UILabel uiLeftRes;
    public UILabel uiOutPercent;
    public UISprite uiResIconLeft;
    public UISprite uiResIconOut;
    public UILabel uiProtectTip;

    public void Show(uint nPtID, bool bWin, string strCaptureName)
    {
        // An unknown point ID returns before any widget is touched, so the labels keep whatever
        // they showed before.
        MiningPoint pData = Singleton<MiningManager>.Instance().GetMiningPoint(nPtID);

        if (pData == null)
            return;

        MiningPointOut outData = pData.GetFirstOutPut();

        // One currency row serves both icons, so the remaining-stock icon always shows the same
        // resource as the output icon.
        CurrencyField res = Table<CurrencyField>.GetField((int)outData.mOutType);

        // Each icon object gets a SpriteLoader, which is then given the atlas and sprite name from
        // the currency row.
        uiResIconOut.gameObject.AddComponent<SpriteLoader>();
        uiResIconOut.gameObject.GetComponent<SpriteLoader>().atlasPath = res.mStrAtlas;
        uiResIconOut.gameObject.GetComponent<SpriteLoader>().spriteName = res.mStrSpriteName;

        uiResIconLeft.gameObject.AddComponent<SpriteLoader>();
        uiResIconLeft.gameObject.GetComponent<SpriteLoader>().atlasPath = res.mStrAtlas;
        uiResIconLeft.gameObject.GetComponent<SpriteLoader>().spriteName = res.mStrSpriteName;

        uiOutputName.text = res.mMoneyName;
        // Concatenating with string.Empty turns the number into text, for example a stock of 1200
        // shows "1200".
        uiLeftRes.text = string.Empty + pData.mStock;
        uiOutPercent.text = string.Empty + pData.mOutputPercent;

        if (bWin)
        {
            string strTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.MiningCaptureWin).mStrContent;           
            // The dictionary entry is a format pattern whose {0} receives the point's name.
            uiWinTip.text = string.Format(strTip, pData.GetName());

            uiProtectTip.gameObject.SetActive(true);
            strTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.MiningCaptureProtect).mStrContent;

            // The configured value goes into the protection tip's format unchanged.
            uint nRealTime =  GameConfigField.GetValue(GameConfigKeys.StarCaptureProtectTime);

            uiProtectTip.text = string.Format(strTip, nRealTime);
        }
        else
        {
            string strTip = Table<StrDicField>.GetField((int)STRDIC_TYPE.MiningCaptureFail).mStrContent;
            // On a loss the caller's capturer name fills the pattern, not the point name.
            uiWinTip.text = string.Format(strTip, strCaptureName);

            uiProtectTip.gameObject.SetActive(false);
        }
    }
}
