/*
 * Click forwarder that calls uiStageBuffMain.OnClkEnterFuben with a null GameObject.
 */
using UnityEngine;

public class StageBuffUIEnter : MonoBehaviour
{
    public StageBuffUIMain uiStageBuffMain;
    private void OnClick()
    {
        uiStageBuffMain.OnClkEnterFuben(null);
    }
}
