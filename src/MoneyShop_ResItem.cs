/*
 * One reward row. The caption is set at once, and a SpriteLoader added to the icon is given the
 * atlas path and sprite name to fetch the image.
 */
using UnityEngine;

public class MoneyShop_ResItem : MonoBehaviour
{
	public UISprite resIcon;
	public UILabel title;

	public void SetSpriteInfo( string atlasStr , string spriteStr , string titleInfo )
	{
		title.text = titleInfo;

		SpriteLoader tLoader = resIcon.gameObject.AddComponent<SpriteLoader>();
		tLoader.atlasPath = atlasStr;
		tLoader.spriteName = spriteStr;
	}
}
