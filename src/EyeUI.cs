/*
 * Shows one battle eye's state by switching between a max marker and a normal marker. Flush takes
 * the commander from CommanderMainUI's current GUID and applies the same cap rules as the eye
 * level-up popup. The eye counts as maxed when there is no next-level row, no next level, no
 * matching attribute entry, or the value has reached its level-based cap.
 */
using UnityEngine;

public class EyeUI : MonoBehaviour
{
    public UISprite EyeSprite;
    public GameObject MaxSp;
    public GameObject NormalSp;
    public int EyeID;
	
    void Start ()
    {
        Flush();
    }

    public void FlushEye(long uGUID) {
        GameObject EyeManager = gameObject.transform.parent.gameObject;
        // The parent's CommanderEye is refreshed first, then this eye's marker.
        EyeManager.GetComponent<CommanderEye>().Flush(uGUID);
        Flush();
    }

    public void Flush()
    {
        long GUID = CommanderMainUI.GetCommanderGUID();
        CommanderArchive CmdData = CommanderOpeater.GetCommanderByGUID(GUID);
        if (CmdData == null) return;
        AttrValue value = CmdData.GetBattleEyeAttr(EyeID);
        EyeLvUpField LvTab = EyeLvUpField.GetEyeLvUpField(value.mAttrID,value.mValue);

        CommanderField Field = Table<CommanderField>.GetField(CmdData.muCommanderType);
        int key = Field.mEyeGroupID * 100+ EyeID+1;
        BattleEyeAttrField BattleField = Table<BattleEyeAttrField>.GetField(key);
        EyeAttr eyeAttr = null;
        foreach (EyeAttr attr in BattleField.mEyeAttr) {
            if (attr.mAttrID == value.mAttrID) { 
                eyeAttr = attr;
                break;
            }
        }

        int iMax60 = 0;
        uint extlv = GameConfigField.GetValue(GameConfigKeys.EyeExtOpenLevel);
        if (eyeAttr == null)
        {
            iMax60 = 0;
        }
        else if (Player.PlayerBase.muLevel >= extlv)
        {
            iMax60 = eyeAttr.mMax60;
        }
        else
        {
            iMax60 = eyeAttr.mMax;
        }
        if (LvTab == null || LvTab.mNextLv <= 0 || eyeAttr == null || value.mValue >= iMax60) {
            // Each SetActive call runs only when the state differs from the wanted one.
            if(!MaxSp.activeSelf)MaxSp.SetActive(true);
            if(NormalSp.activeSelf) NormalSp.SetActive(false);
        }else
        {
            if (!NormalSp.activeSelf) NormalSp.SetActive(true);
            if(MaxSp.activeSelf)MaxSp.SetActive(false);
        }
    }
}
