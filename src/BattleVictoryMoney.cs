/*
 * A reward row on the victory panel showing an amount with an icon. SetData picks between two
 * preset sprite names, while ShowVictoryMoney takes the icon from the currency table and loads its
 * atlas asynchronously.
 */
using UnityEngine;
using System.Collections;

public class BattleVictoryMoney : MonoBehaviour {
	public UILabel moneyCount;
	public UISprite icon;
	public string commanderSpriteName;
	public string normalSpriteName;
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show()
	{
        gameObject.SetActive(true);
	}

    public void SetData(string str, bool isCommander)
    {
        moneyCount.text = str;
        if (isCommander)
            icon.spriteName = commanderSpriteName;
        else
            icon.spriteName = normalSpriteName;
    }

    /// <summary>
    /// The text updates at once; the icon only changes once the coroutine finishes loading.
    /// </summary>
    public void ShowVictoryMoney(string str, int CurrencyType)
    {
        moneyCount.text = str;

        CurrencyField cf = Table<CurrencyField>.GetField(CurrencyType);

        StartCoroutine(LoadMoneySprite(cf.mStrAtlas, cf.mStrSpriteName));
	}
	
	IEnumerator LoadMoneySprite(string strdir, string imageName)
	{
		string[] spritePaths = new string[1];
		// The loader path is the atlas, a colon and the sprite name; the atlas is then fetched
		// back by its path alone.
		spritePaths[0] = strdir + ":" + imageName;
		
		AtlasLoader atlasLoader = new AtlasLoader();
		yield return StartCoroutine(atlasLoader.Load(spritePaths));
		
		icon.atlas = atlasLoader.GetSprite(strdir);
		icon.spriteName = imageName;
	}
   
}
