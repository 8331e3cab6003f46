/*
 * Button that forwards its click to the dialog's Rob.
 */
using UnityEngine;

public class StarCaptureDlgRob : MonoBehaviour 
{
    public StarCaptureDlg mDlg;

	void OnClick()
	{
        mDlg.Rob();
	}
}
