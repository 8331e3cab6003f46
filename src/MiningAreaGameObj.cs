/*
 * When the mining area is clicked, closes the details view of the StarCaptureMainUI under
 * MiningGameState.mUI, doing nothing if either of them is missing.
 */
using UnityEngine;

public class MiningAreaGameObj : MonoBehaviour {

    void OnClick() 
    {
        if (null == MiningGameState.mUI)
            return;

        StarCaptureMainUI detailsPanel = MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>();

        if (null != detailsPanel)
        {
            detailsPanel.CloseDetails();
        }
    }
}
