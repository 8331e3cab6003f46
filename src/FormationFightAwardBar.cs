/*
 * Sets one reward-list row: team name, damage, money text, and which of two backgrounds shows,
 * with SelfBg marking the local player's row.
 */
using UnityEngine;

public class FormationFightAwardBar : MonoBehaviour 
{
    public UILabel TeamName;
    public UILabel DamageNumber;
    public UILabel MoneyCount;
    public GameObject OtherBg;
    public GameObject SelfBg;
    
    public void  SetBarData ( string teamName, int nDmg, string szMoney ,bool mySelf)
    {
        if (mySelf)
        {
            OtherBg.SetActive(false);
            SelfBg.SetActive(true);
        }
        else
        {
            OtherBg.SetActive(true);
            SelfBg.SetActive(false);
        }

        TeamName.text = teamName;
        DamageNumber.text = nDmg.ToString();
        MoneyCount.text = szMoney;

        // The row activates itself after filling, so it may start hidden.
        gameObject.SetActive(true);
    }  
}
