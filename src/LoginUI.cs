/*
 * Loads the game tables once, because the static flag outlives each new LoginUI.
 */
using UnityEngine;

public class LoginUI : MonoBehaviour
{
    static bool mInitFlag = false;
    void Start()
    {
        if (!mInitFlag)
        {
            Game.LoadTables();
            mInitFlag = true;
        }
    }
}
