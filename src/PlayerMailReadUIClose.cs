/*
 * Forwards clicks to the read panel's Close, which returns to the player mail list.
 */
using UnityEngine;

public class PlayerMailReadUIClose : MonoBehaviour {
    public PlayerMailReadUI uiPlayerMailRead;
    void OnClick()
    {
        uiPlayerMailRead.Close();
    }
}
