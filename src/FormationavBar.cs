/*
 * Fills one battle record row from a localized win or lose template and toggles the icon marking
 * the player's own record.
 */
using UnityEngine;
public class FormationavBar : MonoBehaviour
{
    public GameObject SelfIcon;
    public UILabel Info;
    public GameObject PlayBtn;
    public bool Attack = true;

    public void SetBarInfo(string attAlnName, string attCapName, string defAlnName, string defCapName , 
        bool isWin, bool isSelf)
    {
        string mInfoStr = string.Empty;
        if(isWin)
        {
            // The template receives the attacker alliance, the defender alliance and the defender
            // captain, in that order.
            mInfoStr = string.Format(StrDicField.GetStr(STRDIC_TYPE.AlnBat_RecordInfoWin),
                attAlnName , defAlnName, defCapName);
        }
        else
        {
            mInfoStr = string.Format(StrDicField.GetStr(STRDIC_TYPE.AlnBat_RecordInfoLose),
                attAlnName, defAlnName, defCapName);
        }
        
        SelfIcon.SetActive(isSelf);
        Info.text = mInfoStr;
    }
}
