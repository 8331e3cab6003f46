/*
 * Shows one newly unlocked feature: it loads the icon from an atlas when one is given, hides the
 * icon otherwise, and sets the tip text.
 */
using UnityEngine;

public class NewFuncSlot : MonoBehaviour
{
	public UISprite Icon;

	public UILabel TipsText;

	public void Init(string strdir, string image, string tips)
	{
		if (strdir != string.Empty)
		{
			Icon.gameObject.AddComponent<SpriteLoader>();
			Icon.GetComponent<SpriteLoader>().atlasPath = strdir;
			Icon.GetComponent<SpriteLoader>().spriteName = image;
		}
		else
		{
			Icon.gameObject.SetActive(false);
		}
		TipsText.text = tips;
	}
}
