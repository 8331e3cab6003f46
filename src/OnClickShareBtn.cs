/*
 * A share button that stays active only when the server activity checked in Start is open. On
 * click it passes a share text chosen by its type to ShareUtil. Battle shares pick the win or fail
 * text from BattleManager.BattleWin, and shareType_None sends an empty string.
 */
using UnityEngine;

public class OnClickShareBtn : MonoBehaviour
{
    public enum ShareType
    {
        shareType_None = -1,
        ShareType_Battle = 0,	//战斗分享
        ShareType_ComAndFormation = 1, //布阵及指挥官分享
        ShareType_LvUp = 2,	//升级分享
    }

    public OnClickShareBtn.ShareType type = ShareType.shareType_None;
	// Use this for initialization
	void Start () {
        // A deactivated button receives no OnClick.
        this.gameObject.SetActive(ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_CDK));
	}

	void OnClick()
	{ 
		ShareUtil shareUtil = new ShareUtil();
		string shareWords = string.Empty;
		if(type == ShareType.ShareType_Battle)
		{
			if (BattleManager.BattleWin)
			{
                shareWords = StrDicField.GetStr(STRDIC_TYPE.BattleWinShare);
			}
			else
			{
                shareWords = StrDicField.GetStr(STRDIC_TYPE.BattleFailShare);

			}
		}
		else if(type == ShareType.ShareType_ComAndFormation)
		{
            shareWords = StrDicField.GetStr(STRDIC_TYPE.FormationShare);
		}
		else if(type == ShareType.ShareType_LvUp)
		{
            shareWords = StrDicField.GetStr(STRDIC_TYPE.PlayerLvUpShare);		
		}

        shareUtil.ShowShare(this, shareWords);
	}
}
