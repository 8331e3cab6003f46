/*
 * Encounter dialog shown when research turns up a monster or a player. Show sets the tip for
 * either kind, and ShowToPlayer also copies the player's data and shows their battle value and
 * name. The buttons call HitEnsure, which starts the battle through the research panel, or
 * FleeCancel, which closes that panel; both then hide this dialog.
 */
using UnityEngine;

public class StarRsMonsterDlgMain : MonoBehaviour
{
    public GameObject uiStarRsIngUI;
    public UILabel uiTip;
	public UILabel BattleEffect;
	public UILabel TargetName;

    private uint mID = uint.MaxValue;
	/// <summary>
	/// Holds the last player copied in; HitEnsure sends its GUID for monster encounters too.
	/// </summary>
	public SimpleArenaStruct mTargetPlayer = new SimpleArenaStruct();
	/// <summary>
	/// The monster path hides the battle value and name labels that a player encounter shows.
	/// </summary>
	public void Show( uint nID , StarRsEnemyType type)
    {
        mID = nID;
        if (type == StarRsEnemyType.Monster)
        {
            uiTip.text = Table<StrDicField>.GetField((uint)STRDIC_TYPE.StarRsMeetMonster).mStrContent;
            BattleEffect.gameObject.SetActive(false);
            TargetName.gameObject.SetActive(false);
        }
        else if(type == StarRsEnemyType.Player)
        {
            uiTip.text = Table<StrDicField>.GetField((uint)STRDIC_TYPE.StarRsMeetPlayer).mStrContent;
        }

        this.gameObject.SetActive(true);
    }
    public void ShowToPlayer( uint nID , SimpleArenaStruct playerinfo )
    {
        mID = nID;
		playerinfo.CopyTo(mTargetPlayer);

		// Turned back on here because the monster path of Show hides both labels.
		BattleEffect.gameObject.SetActive(true);
		TargetName.gameObject.SetActive(true);
		BattleEffect.text = mTargetPlayer.mBattleValue.ToString();
		TargetName.text = mTargetPlayer.mszName;

        uiTip.text = Table<StrDicField>.GetField((uint)STRDIC_TYPE.StarRsMeetPlayer).mStrContent;
        this.gameObject.SetActive(true);
    }
    public void HitEnsure()
    {
        StarRsIngUIMain mainUI = uiStarRsIngUI.GetComponent<StarRsIngUIMain>();
        mainUI.EnsureHitMonster(mID, mTargetPlayer.mGUID);
        this.gameObject.SetActive(false);
    }
    public void FleeCancel()
    {
        StarRsIngUIMain mainUI = uiStarRsIngUI.GetComponent<StarRsIngUIMain>();
        mainUI.FleeCancel();
        this.gameObject.SetActive(false);
    }
}
