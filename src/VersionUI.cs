/*
 * Closes the version panel through UIMgr when its OK button is clicked.
 */
using UnityEngine;

public class VersionUI : MonoBehaviour
{
    public GameObject OKBtn;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(OKBtn).onClick = OnOK;
    }

    void OnOK(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.VersionUI);
    }
}
