/*
 * Shows the infoList entry indexed by Player.TargetID, which must be in range; a click hides it.
 */
using UnityEngine;


public class ExploreDialog : MonoBehaviour
{
	public string[] infoList;
	public UILabel info;

	public void Show()
	{
		info.text = (string)infoList[Player.TargetID];
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void OnClick()
	{
		Hide();
	}
}
