/*
 * Shows a notice for the function unlocked at the player's current level, filling its sprite and
 * tip text from that level's table row. It hides itself through UIMgr when clicked, or KeepTime
 * seconds after its panel load completes.
 */
using UnityEngine;

public class FunctionOpenUI : MonoBehaviour
{
	public UISprite buttonSprite;
	public UILabel newFunctionLabel;
	public float KeepTime = 5.0f;

	void Start()
	{
		InitUIWidgets();

		// The close timer is armed only on a PanelLoader added here; if one already exists, it
		// gets no callback.
		if(gameObject.GetComponent<PanelLoader>() == null)
		{
			PanelLoader loader = gameObject.AddComponent<PanelLoader>();
			loader.onCallback = onPanelLoadDone;
		}
	}

	void InitUIWidgets()
	{
		NewFuncOpenField levelTab = Table<NewFuncOpenField>.GetField((int)Player.PlayerBase.muLevel);
		
		if (buttonSprite != null)
		{
			string path = levelTab.AtlasPath;
			if (!string.IsNullOrEmpty(path))
			{
				var atlasLoader = buttonSprite.gameObject.AddComponent<SpriteLoader>();
				atlasLoader.atlasPath = Game.LanguageText + "/" + levelTab.AtlasPath;
				atlasLoader.spriteName = levelTab.SpriteName;
			}
		}		

		if (newFunctionLabel != null)
		{
			newFunctionLabel.text = levelTab.strtips;
		}
	}

	void onPanelLoadDone()
	{
		Invoke("CloseTimeDone", KeepTime);
	}

	void CloseTimeDone()
	{
		UIMgr.GetInstence().HideUI(PathConfig.FunctionOpenUI);				
	}

	void OnClick()
	{
		UIMgr.GetInstence().HideUI(PathConfig.FunctionOpenUI);		
	}
}
