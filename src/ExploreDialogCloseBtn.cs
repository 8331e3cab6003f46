/*
 * Hides the linked ExploreDialog when clicked.
 */
using UnityEngine;

public class ExploreDialogCloseBtn : MonoBehaviour
{
	public ExploreDialog exploreDialog;

	void OnClick()
	{
		exploreDialog.Hide();
	}
}
