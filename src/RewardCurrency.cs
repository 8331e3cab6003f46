/*
 * Fills one currency display (amount, icon from the currency table and an optional name) in
 * several ways. Init and InitBigSp set the icon through a SpriteLoader, using the normal or the
 * big atlas fields. InitColor sets the icon through UIResHelper and colours the amount against
 * what the player holds. UpDateCurrency only recolours and rewrites the number, and Clear empties
 * both text and icon.
 */
using UnityEngine;

public class RewardCurrency : MonoBehaviour
{
    public UILabel CurrencyText;
    public UISprite CurrencySprite;
    /// <summary>
    /// Optional; every method checks it for null before writing the name.
    /// </summary>
    public UILabel CurrencyName;

    /// <summary>
    /// The loader is added on the first Init; later calls update its atlas and sprite.
    /// </summary>
    public void Init(uint nNum, int MoneyType)
    {
        CurrencyText.text = nNum.ToString();
        CurrencyField tab = Table<CurrencyField>.GetField(MoneyType);
        if (null == CurrencySprite.gameObject.GetComponent<SpriteLoader>())
        {
            SpriteLoader spLoader = CurrencySprite.gameObject.AddComponent<SpriteLoader>();
            spLoader.atlasPath = tab.mStrAtlas;
            spLoader.spriteName = tab.mStrSpriteName;
        }
        else
        {
            SpriteLoader spLoader = CurrencySprite.gameObject.GetComponent<SpriteLoader>();
            spLoader.atlasPath = tab.mStrAtlas;
            spLoader.spriteName = tab.mStrSpriteName;
        }

        if (null != CurrencyName)
        {
            CurrencyName.text = tab.mMoneyName;
        }
    }

    public void InitBigSp(uint nNum, int MoneyType)
    {
        CurrencyText.text = nNum.ToString();
        CurrencyField tab = Table<CurrencyField>.GetField(MoneyType);

        CurrencySprite.gameObject.AddComponent<SpriteLoader>();
        // Uses the big-icon atlas and sprite fields of the currency row instead of the normal
        // ones.
        CurrencySprite.GetComponent<SpriteLoader>().atlasPath = tab.mStrBigAtlasDir;
        CurrencySprite.GetComponent<SpriteLoader>().spriteName = tab.mStrBigSpriteName;

        if (null != CurrencyName)
        {
            CurrencyName.text = tab.mMoneyName;
        }
    }


    void Start()
    {
    }

    public void InitColor(uint nNum, int MoneyType)
    {
        // Colours the amount by whether the player can afford it: FF4C4C when nNum exceeds the
        // player's count of that currency, 00FF00 otherwise, so an equal amount counts as
        // affordable.
        uint uHmMyMoneyCount = Player.PlayerBase.GetCurrencyCount((CurrencyType)MoneyType);
        if (nNum > uHmMyMoneyCount)
        {
            CurrencyText.color = GameTool.StringToColor("FF4C4C");
        }
        else
        {
            CurrencyText.color = GameTool.StringToColor("00FF00");
        }
        CurrencyText.text = nNum.ToString();

        CurrencyField tab = Table<CurrencyField>.GetField(MoneyType);
        UIResHelper.SetSpriteImg(CurrencySprite, tab.mStrAtlas, tab.mStrSpriteName);
        if (null != CurrencyName)
        {
            CurrencyName.text = tab.mMoneyName;
        }
    }

    public void Clear()
    {
        CurrencyText.text = string.Empty; ;
        // Clearing both atlas and sprite name blanks the icon until a later Init sets it again.
        CurrencySprite.atlas = null;
        CurrencySprite.spriteName = null;
        if (null != CurrencyName)
        {
            CurrencyName.text = string.Empty;
        }
    }

    /// <summary>
    /// Follows the same colour rule as InitColor but leaves icon and name unchanged, for refreshing
    /// a display that is already set up.
    /// </summary>
    public void UpDateCurrency(uint nNum, int MoneyType)
    {
        uint uHmMyMoneyCount = Player.PlayerBase.GetCurrencyCount((CurrencyType)MoneyType);
        if (nNum > uHmMyMoneyCount)
        {
            CurrencyText.color = GameTool.StringToColor("FF4C4C");
        }
        else
        {
            CurrencyText.color = GameTool.StringToColor("00FF00");
        }
        CurrencyText.text = nNum.ToString();
    }
}
