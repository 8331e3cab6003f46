/*
 * Button that forwards its click to close the dialog.
 */
using UnityEngine;

public class StarCaptureDlgClose : MonoBehaviour 
{
    public StarCaptureDlg mDlg;

	void OnClick()
	{
        mDlg.Close();
	}
}
