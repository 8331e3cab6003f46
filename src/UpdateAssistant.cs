/*
 * Shows the first localized tip on the label when the object starts. On every physics tick while
 * the device reports no internet reachability, it replaces that tip with the no-network text, and
 * nothing here puts the first tip back.
 */
using UnityEngine;

public class UpdateAssistant : MonoBehaviour 
{
    public UILabel labelObject;
    private string tipFirst = string.Empty;
    private string tipNoNetwork = string.Empty;

	void Start ()
    {
        tipFirst = Localization.instance.Get("3");
        tipNoNetwork = Localization.instance.Get("4");
        labelObject.text = tipFirst;
    }
	
	void FixedUpdate ()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)  //检测设备当前网络状况
        {
            labelObject.text = tipNoNetwork;
        }
	}
}
