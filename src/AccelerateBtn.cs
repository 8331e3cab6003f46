/*
 * Runs the battle speed-up button. A click calls BattlePlayer.SpeedUp once the player reaches
 * toPlayerLevel, then swaps the button's sprite set to match BattlePlayer.SpeedLevel. On start,
 * the speed level saved for this player, capped by VIP level, picks the first sprite set. While no
 * level is saved, a one-shot shine plays when BattleManager.mNeedToShine asks for it.
 */
using UnityEngine;


[System.Serializable]
public class ImgBtnStates
{
	public string normalSp = string.Empty;
	public string hoverSp = string.Empty;
	public string pressedSp = string.Empty;
	public string disabledSp = string.Empty;
}

public class AccelerateBtn : MonoBehaviour {
    public UIImageButton imgButton;
	public bool bAcc = false;
	public TweenAlpha alphaAnim;
	/// <summary>
	/// Indexed by speed level plus one, so element 0 belongs to level -1 (nothing saved). The array
	/// needs one more entry than the highest level it must show.
	/// </summary>
	public ImgBtnStates[] SpriteStates;

    public int toPlayerLevel = 2;

	// Use this for initialization
	void Start () {
		InitImage();
	}
	
	void OnClick()
    {
        // Below the required level the click only shows the formatted unlock tip and returns, so
        // the speed never changes.
        if (Player.PlayerBase.muLevel < toPlayerLevel)
        {
            string txt = Table<StrDicField>.GetField((int)STRDIC_TYPE.LevelOpenFunction).mStrContent;
            CommonTip.PushMsg(string.Format(txt, toPlayerLevel));
            return;
        }

		BattlePlayer.SpeedUp();
		CheckImage();
	}

	private void InitImage()
	{
		// The key is per player GUID and defaults to -1 when nothing was saved. A saved 3 with VIP
		// level 1 becomes 1.
		int lv = PlayerPrefs.GetInt("BattleSpeedLv" + Player.PlayerBase.muGUID, -1);
        if (lv > Player.GetVIPLevel())
            lv = Player.GetVIPLevel();

		// Only the unsaved case may start the shine, and clearing mNeedToShine keeps it from
		// replaying.
		if (lv < 0)
		{			
			SetImage(lv, imgButton);
			imgButton.UpdateImage();
			imgButton.target.alpha = 1;
			if(BattleManager.mNeedToShine)
			{
				alphaAnim.Reset();
				alphaAnim.Play(true);
				BattleManager.mNeedToShine = false;
			}
		}
		else
		{		
			SetImage( lv, imgButton);
			imgButton.UpdateImage();
			imgButton.target.alpha = 1;
			alphaAnim.enabled = false;
		}

        if (Player.PlayerBase.muLevel < toPlayerLevel)
        {
            // A locked button keeps green, blue and alpha but has its red channel zeroed.
            imgButton.target.color = new Color(0, imgButton.target.color.g, imgButton.target.color.b, imgButton.target.color.a);
        }
	}
	
	private void SetImage(int mSpeedLv, UIImageButton imgButton)
	{
		// Level -1 maps to SpriteStates[0], and level 2 maps to SpriteStates[3].
		int i = mSpeedLv + 1;
		
		ImgBtnStates spInfo = SpriteStates[i];
		imgButton.normalSprite = spInfo.normalSp;
		imgButton.hoverSprite = spInfo.hoverSp;
		imgButton.pressedSprite = spInfo.pressedSp;
		imgButton.disabledSprite = spInfo.disabledSp;
	}

	private void CheckImage()
	{
		// Reads the level after SpeedUp has run in OnClick, so the sprites show the new speed.
		SetImage(BattlePlayer.SpeedLevel, imgButton);
		imgButton.UpdateImage();
		imgButton.target.alpha = 1;
		

		if(BattleManager.mNeedToShine)
		{
			alphaAnim.Reset();
			alphaAnim.Play(true);
			BattleManager.mNeedToShine = false;
			alphaAnim.enabled = false;
		}
		else
		{
			imgButton.target.alpha = 1;
			alphaAnim.Reset();
			alphaAnim.enabled = false;
		}

        if (Player.PlayerBase.muLevel < toPlayerLevel)
        {
            imgButton.target.color = new Color(0, imgButton.target.color.g, imgButton.target.color.b, imgButton.target.color.a);
        }
	}
}
