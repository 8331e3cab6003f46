/*
 * Asks MiningManager for the next page of mining points when clicked.
 */
using UnityEngine;

public class StarCaptureMainUINextPage : MonoBehaviour
{
    void OnClick()
    {
        Singleton<MiningManager>.Instance().ReqNextPage();
    }
}
