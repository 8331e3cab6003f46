/*
 * Blacklist button script that holds a reference to the player-mail read panel.
 */
using UnityEngine;

public class PlayerMailReadUIAddBlack : MonoBehaviour {

    public PlayerMailReadUI uiPlayerMailRead;
    void OnClick()
    {
      
    }
}
