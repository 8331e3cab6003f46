/*
 * Fills a row with an alliance name, its leader name and a point count, clearing all three labels
 * first; points print as a plain decimal number.
 */
using UnityEngine;

public class F_FightInfo_AlnInfoBar : MonoBehaviour {

    public UILabel AllianceName;
    public UILabel AllianceLeaderName;
    public UILabel AlliancePoint;

    public void SetAlnInfo(string m_szName, string m_szName2, ushort m_uPoint)
    {
        CleanUI();
        AllianceName.text = m_szName;
        AllianceLeaderName.text = m_szName2;
        AlliancePoint.text = m_uPoint.ToString();
    }

    public void CleanUI()
    {
        AllianceName.text = string.Empty;
        AllianceLeaderName.text = string.Empty;
        AlliancePoint.text = string.Empty;
    }

}
