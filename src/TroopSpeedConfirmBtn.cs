/*
 * Closes the troop speed-up story dialog that StatesInfoPanel.TokenConsume opens during guidance.
 */
using UnityEngine;

public class TroopSpeedConfirmBtn : MonoBehaviour {
    void OnClick()
    {
        UIMgr.GetInstence().HideUI(PathConfig.TroopSpeedUpStoryUI);
    }
}
