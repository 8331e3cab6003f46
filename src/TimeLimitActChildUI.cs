/*
 * Button in the limited-time activity list that opens the gambling, lottery or time-limited shop
 * screen chosen by its type. Init must run before a click, since it sets the type, the label key
 * and the button sprites.
 */
using UnityEngine;

public class TimeLimitActChildUI : MonoBehaviour 
{
    public UILabel mLable;
    public GameObject mBtn;

    TimeLimitActMainUI.Type mType;

	void Start () 
    {
        UIEventListener.Get(mBtn).onClick = OnClickBtn;
	}

    /// <summary>
    /// Gambling and the shop first check whether they are still open and show an "activity ended"
    /// tip if not; the lottery opens with no check.
    /// </summary>
    void OnClickBtn(GameObject obj)
    {
        if (mType == TimeLimitActMainUI.Type.Gambling)
        {
            // Gambling availability depends on the player's world ID and the current server time.
            if (!FunOpenDateField.IsOpen(Player.PlayerBase.muWorldId, FunOpenDateField.FunType.eGambling, Player.GetCurServerTime()))
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
                return;
            }
            UIMgr.GetInstence().ShowUI(PathConfig.GamblingUI);
        }
        else if (mType == TimeLimitActMainUI.Type.EDLottery)
        {
            EDLMananger.ShowUI();
        }
        else if (mType == TimeLimitActMainUI.Type.Shop)
        {
            if (!TimeShopMgr.Ins.OnSale())
            {
                CommonTip.PushMsg(StrDicField.GetStr(STRDIC_TYPE.ActivityEnd));
                return;
            }
            // The shop page flag is set after the shop UI request.
            TimeShopMgr.Ins.TryShopMoneyShopUI();
            TimeShopMgr.Ins.ShowTimeShopPage = true;
        }
    }

    public void Init(TimeLimitActMainUI.Type type, string normal, string hover, int labelKey)
    {
        mType = type;
        mLable.key = labelKey;
        UIImageButton imgbtn = mBtn.GetComponent<UIImageButton>();
        // The normal sprite is used for the idle state, and the hover sprite for pressed, hover
        // and disabled. Then the sprite is resized to its pixel size.
        imgbtn.target.spriteName = normal;
        imgbtn.normalSprite = normal;
        imgbtn.pressedSprite = hover;
        imgbtn.hoverSprite = hover;
        imgbtn.disabledSprite = hover;
        imgbtn.target.MakePixelPerfect();
    }

}
