/*
 * Opens the stage buff UI with no arguments when clicked.
 */
using UnityEngine;

public class FubenEnsureBuyBuff : MonoBehaviour
{
    void OnClick()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.StageBuffUI);
    }
}
