/*
 * Fills a team ranking row with two names and a rank point count; SetPointInfo clears the labels
 * through CleanUI before writing the new values.
 */
using UnityEngine;

public class F_FightInfo_TeamInfoBar : MonoBehaviour {

    public UILabel LeaderName;
    public UILabel PlayerName;
    public UILabel RankPoint;

    public void SetPointInfo(string m_szName,string m_szName2,ushort m_uPoint)
    {
        CleanUI();
        LeaderName.text = m_szName;
        PlayerName.text = m_szName2;
        RankPoint.text = m_uPoint.ToString();
    }
    
    public void CleanUI()
    {
        LeaderName.text = string.Empty;
        PlayerName.text = string.Empty;
        RankPoint.text = string.Empty;
    }

}
