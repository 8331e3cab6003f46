/*
 * Fills one row of the battle loss list with a ship's name, a repaired or broken status string and
 * its icon, loaded either by an attached SpriteLoader or by a coroutine that fetches the atlas
 * bundle.
 */
using UnityEngine;
using System.Collections;

public class BattleLostBar : MonoBehaviour 
{
	public UISprite shipIcon;
	public UILabel shipName;
	public UILabel shipNum;
	
	/// <summary>
	/// alive selects the repaired text, otherwise the broken text; a table entry must exist for
	/// troopTabID because its fields are read without a check.
	/// </summary>
	public void SetUpAndShow(int troopTabID, int lostNum,bool bShowAtOnce,bool alive)
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);	
		}

		ChildShipField shipField = Table<ChildShipField>.GetField(troopTabID);
		shipName.text = shipField.mName;
		if (alive)
		{
			string str = StrDicField.GetStr(STRDIC_TYPE.FightEnd_ShipRepaired);
			shipNum.text = str;
		}
		else
		{
			string str = StrDicField.GetStr(STRDIC_TYPE.FightEnd_ShipBroken);
			shipNum.text = str;
		}

		if (bShowAtOnce) 
		{
			SpriteLoader sl = shipIcon.gameObject.AddComponent<SpriteLoader>();
			sl.atlasPath = shipField.AtlasDir;
			sl.spriteName = shipField.spriteName;
		} 
		else 
		{
			StartCoroutine(SetSpriteAsync(shipField.AtlasDir, shipField.spriteName));
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The atlas and sprite are assigned only after the bundle load finishes, so the icon stays
	/// unchanged until then.
	/// </summary>
	IEnumerator SetSpriteAsync(string atlasBundle, string spriteName)
	{
		AssetLoader al = new AssetLoader();
		yield return StartCoroutine(al.Load(atlasBundle));
		shipIcon.atlas = (al.obj as GameObject).GetComponent<UIAtlas>();
		shipIcon.spriteName = spriteName;
	}
};
