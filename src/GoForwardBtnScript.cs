/*
 * Sails on click, using SpaceFlight in a space scene and NavigateMap elsewhere.
 */
using UnityEngine;

public class GoForwardBtnScript : MonoBehaviour 
{
    void OnClick()
    {
        if (SpaceFlight.IsSpaceScene)
        {
            SpaceFlight.SailConfirm();
        }
        else
        {
            NavigateMap.SailConfirm();
        }
    }
}
