/*
 * Fills a list of skill name and tip labels for one commander, showing only skills of type 3. All
 * labels are cleared, then filled in order. Skills for which GetSkillIsActive does not return 1
 * get a markup prefix on both labels. Afterwards, rows beyond the filled count are hidden, and
 * dragging is allowed only with more than three rows.
 */
using UnityEngine;

public class SpecialitySkill : MonoBehaviour
{
    public UILabel[] SkillName;
    public UILabel[] SkillTip;
	
    void Start ()
    {
	    
    }

    public void Flush(long uGUID)
    {
        CommanderArchive Commander = CommanderOpeater.GetCommanderByGUID(uGUID);
        // An unknown GUID leaves the labels as they were.
        if (Commander == null)
        {
            return;
        }

        foreach (UILabel label in SkillName) {
            label.text = string.Empty;
        }
        foreach (UILabel label in SkillTip) {
            label.text = string.Empty;
        }

        int iNum = 0;
        int nCount = 0;
        uint[] Teams = new uint[BattleBody.MAX_PLAYER_FIGHTING_NUM];
        PlayerInterface.GetTeamDataFormFile(out nCount, out Teams);

        for (int i = 0,nLength = Commander.mSkillList.Length; i < nLength; ++i)
        {
            CommanderSkill skill = Commander.mSkillList[i];
            // Entries whose skill ID is 0 or less are skipped and take no row.
            if (skill.m_uSkillID <= 0)
            {
                continue;
            }
            if (skill.m_uSkillType == 3)  //普通型技能
            {
                SpellField SpellField = Table<SpellField>.GetField((int)skill.m_uSkillID);

                if (CommanderOpeater.GetSkillIsActive(uGUID, (int)skill.m_uSkillID, Teams, nCount) == 1)
                {
                    SkillName[iNum].text = SpellField.mSpellName;
                    SkillTip[iNum].text = SpellField.mSpellTip;
                }else{
                    SkillName[iNum].text = "[999999]"+SpellField.mSpellName;
                    SkillTip[iNum].text = "[999999]"+ SpellField.mSpellTip;
                }
                // iNum counts the filled rows and is the index for the next one.
                iNum++;
            }
        }

        UIDragPanelContents uipanel = null;
        // Shows the rows that have a skill and hides the rest. The first row's drag component is
        // used to reach the shared draggable panel.
        for (int i = 0; i < SkillName.Length; ++i)
        {
            UIDragPanelContents uiDragPanel = SkillName[i].transform.parent.GetComponent<UIDragPanelContents>();
            if (uiDragPanel != null)
            {
                uiDragPanel.gameObject.SetActive(i < iNum);
            }
            if (uipanel == null)
            {
                uipanel = uiDragPanel;
            }
        }

        if (uipanel != null && uipanel.draggablePanel != null)
        {
            // More than three filled rows enable dragging; three or fewer keep the list fixed.
            uipanel.draggablePanel.enabled = iNum > 3;
        }
    }
}
