/*
 * Fills three NGUI labels with an alliance's name, ship count and battle force, and Clear blanks
 * all three again.
 */
using UnityEngine;

public class FormationFightAllianceInfo : MonoBehaviour
{
    public UILabel AllianceName;
    public UILabel TeamNumber;
    public UILabel BattleForce;

    public void SetTeamInfo(string alnName, uint shipCount, uint batForce)
    {
        AllianceName.text = alnName;
        TeamNumber.text = shipCount.ToString();
        BattleForce.text = batForce.ToString();
    }

    public void Clear()
    {
        AllianceName.text = string.Empty;
        TeamNumber.text = string.Empty;
        BattleForce.text = string.Empty;
    }
}
