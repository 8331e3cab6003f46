/*
 * Hosts the level-up award list and builds it once: the first OnEnable or LoadAllContents runs
 * InitList, later calls do nothing. Destroying it hides both tooltip windows.
 */
using UnityEngine;

public class LvUpAwardUI : MonoBehaviour
{
    public LvUpAwardList list;

    private bool init = false;

    void OnEnable()
    {
        if (!init)
        {
            LoadAllContents();
        }
    }

    void OnDestroy()
    {
        UIMgr.GetInstence().HideUI(PathConfig.ItemToolTipDir);
        UIMgr.GetInstence().HideUI(PathConfig.EquipToolTipDir);
    }

    public void LoadAllContents()
    {
        if (!init)
        {
            init = true;
            list.InitList();
        }
    }

    public void SetPos()
    {
        list.SetPos();
    }
}
