/*
 * Forwards clicks to the read panel's Reply, opening the write view for the shown mail.
 */
using UnityEngine;

public class PlayerMailReadUIReply : MonoBehaviour {
    public PlayerMailReadUI uiPlayerMailRead;

    void OnClick()
    {
        uiPlayerMailRead.Reply();
    }
}
