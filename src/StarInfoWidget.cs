/*
 * Holds the name label and icon of a star info entry. SetWidgetInfo sets the text and sprite, and
 * SetColor tints the label. IsShow toggles the GameObject and keeps its own flag, which starts
 * true.
 */
using UnityEngine;

public class StarInfoWidget : MonoBehaviour
{
	public int monsterBattleForce;

	public UILabel nameLabel;

	public UISprite iconSprite;

	public UISprite backGround;

	public int mDeployType;

	public bool mIsMonster;

	private bool mIShow = true;

	private Color mColor;


	private void Start()
	{
		this.nameLabel.MakePixelPerfect();
		Vector3 localScale = this.nameLabel.transform.localScale;
		Vector3 localScale2 = this.iconSprite.transform.localScale;
		// Puts the icon inside the top-left corner of a label-sized box centred on the background.
		// A label scale of (200, 40) and an icon scale of (32, 32) give an offset of (-84, 4).
		this.iconSprite.transform.localPosition = this.backGround.transform.localPosition + new Vector3(-localScale.x / 2f, localScale.y / 2f, 0f) + new Vector3(localScale2.x / 2f, -localScale2.y / 2f, 0f);
	}


	public void SetWidgetInfo(string name, UIAtlas iconAtlas, string iconName)
	{
		this.nameLabel.text = name;
		this.iconSprite.atlas = iconAtlas;
		this.iconSprite.spriteName = iconName;
	}


	public void SetColor(Color tarColor)
	{
		this.nameLabel.color = tarColor;
	}


	public bool IsShow
	{
		get
		{
			return this.mIShow;
		}
		set
		{
			if (value)
			{
				base.gameObject.SetActive(true);
			}
			else
			{
				base.gameObject.SetActive(false);
			}
			this.mIShow = value;
		}
	}
}
