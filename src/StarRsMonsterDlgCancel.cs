/*
 * Flee button of the monster dialog: forwards the click to StarRsMonsterDlgMain.FleeCancel,
 * logging an error at start if the dialog reference is unset.
 */
using UnityEngine;

public class StarRsMonsterDlgCancel : MonoBehaviour
{
    public GameObject uiMonsterDlg;
    // Use this for initialization
    void Start()
    {
        if( null == uiMonsterDlg)
        {
            Debug.LogError("StarRsMonsterDlgCancel MonsterDlg Is Null.");
        }
    }
    void OnClick()
    {
        if (null == uiMonsterDlg)
            return;
        StarRsMonsterDlgMain MainUI = uiMonsterDlg.GetComponent<StarRsMonsterDlgMain>();
        MainUI.FleeCancel();
    }
}
