/*
 * Leaves the capture screen by switching the game state to Navigate on click.
 */
using UnityEngine;

public class StarCaptureMainUILeaveOut : MonoBehaviour
{

    void OnClick()
    {
        GameState.ChangeState("Navigate");
    }
}
