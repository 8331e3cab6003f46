/*
 * Fills one row of the post-battle statistics. SetUpAndShow writes damage, heal, rank and position
 * text and sets two fill bars. It shows at most one status icon and loads the ship icon either at
 * once through a SpriteLoader component or by an asynchronous atlas load. Alliance battles and
 * main ships take icons from the lead-ship table; other ships use the child-ship table.
 */
using UnityEngine;
using System.Collections;

public class BattleStatisticShipInfo : MonoBehaviour 
{
	public GameObject BrokenIcon;
	public GameObject RepairedIcon;
	public UILabel RankText;
	public UILabel AttackText;
	public UILabel CureText;
	public UILabel PosText;
	public UISprite shipIcon;
	public UIFilledSprite RedLine;
	public UIFilledSprite GreenLine;
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void SetUpAndShow(int TabID, bool isMain, bool bShowAtOnce,int damage, int heal,
			float dmgFill, float healFill, bool alive, bool broken,bool lost, int rank,int Pos)
	{
		if (gameObject.activeSelf == false)
			gameObject.SetActive(true);
		string atlasBundle = string.Empty;
		string spriteName = string.Empty;
		AttackText.text = StrDicField.GetStr(STRDIC_TYPE.Battle_TotalDmg) + damage;
		CureText.text = StrDicField.GetStr(STRDIC_TYPE.Battle_TotalHeal) + heal;
		RankText.text = rank.ToString();
		PosText.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.Battle_PosStr),Pos);
		// The fills are fractions of the best ship's value, computed by the caller, so the best
		// ship gets a full bar.
		RedLine.fillAmount = dmgFill;
		GreenLine.fillAmount = healFill;
		// Both icons are cleared first. If lost and broken are both set, lost wins and shows
		// BrokenIcon; broken alone shows RepairedIcon.
		BrokenIcon.SetActive(false);
		RepairedIcon.SetActive(false);
		if (lost == true)
			BrokenIcon.SetActive(true);
		else if (broken == true)
			RepairedIcon.SetActive(true);
	
		if(BattleManager.BattleLogicType == BattleLogicType.BT_ALLIANCE)
		{
			LeadShipField field = Table<LeadShipField>.GetField(TabID);
			atlasBundle = field.AtlasDir;
			spriteName = field.spriteName;
		}
		else if (isMain)
		{
			LeadShipField field = Table<LeadShipField>.GetField(TabID);
			atlasBundle = field.AtlasDir;
			spriteName = field.spriteName;
		}
		else
		{
			ChildShipField field = Table<ChildShipField>.GetField(TabID);
			atlasBundle = field.AtlasDir;
			spriteName = field.spriteName;
		}
		if (bShowAtOnce == true)
		{
			// Adds a new SpriteLoader on each call and hands it the atlas path and sprite name.
			SpriteLoader sl = this.shipIcon.gameObject.AddComponent<SpriteLoader>();
			sl.atlasPath = atlasBundle;
			sl.spriteName = spriteName;	
		}
		else
		{ 
			StartCoroutine(SetSpriteAsync(atlasBundle, spriteName));
		}
	}
	
	/// <summary>
	/// Waits for the AssetLoader to finish, then takes the UIAtlas from the loaded GameObject
	/// before assigning the sprite name.
	/// </summary>
	private IEnumerator SetSpriteAsync(string atlasBundle, string spriteName)
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(atlasBundle));
		shipIcon.atlas = (al.obj as GameObject).GetComponent<UIAtlas>();
		shipIcon.spriteName = spriteName;
	}
}
