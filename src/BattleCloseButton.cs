/*
 * Ends the battle through the linked result panel when clicked.
 */
using UnityEngine;

public class BattleCloseButton : MonoBehaviour
{
	public BattleCalculate calPanel;

    void OnClick()
    {
        calPanel.EndBattle();
    }
}
