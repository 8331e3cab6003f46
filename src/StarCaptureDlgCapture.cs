/*
 * Button that forwards its click to the dialog's Capture.
 */
using UnityEngine;

public class StarCaptureDlgCapture : MonoBehaviour 
{
    public StarCaptureDlg mDlg;

	void OnClick()
	{
        mDlg.Capture();
	}
}
