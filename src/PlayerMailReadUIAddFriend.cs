/*
 * Add-friend button script that holds a reference to the player-mail read panel.
 */
using UnityEngine;

public class PlayerMailReadUIAddFriend : MonoBehaviour {

    public PlayerMailReadUI uiPlayerMailRead;
    void OnClick()
    {

    }
}
