/*
 * Button that forwards its click to the dialog's Gather.
 */
using UnityEngine;

public class StarCaptureDlgGather : MonoBehaviour 
{
    public StarCaptureDlg mDlg;

	void OnClick()
	{
        mDlg.Gather();
	}
}
