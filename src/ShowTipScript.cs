/*
 * A click handler that shows a tooltip for an item or for equipment, with the Set methods choosing
 * which. Equipment with a positive guid shows the tooltip by guid; otherwise it is shown by item
 * ID. Get adds the component when it is missing.
 */
using UnityEngine;

public class ShowTipScript : MonoBehaviour {
    private bool mbEquip = false;
    private int miItemID = 0;
    private long miGuid;

    public void SetItemInfo(int aiItemID)
    {
        miItemID = aiItemID;
        mbEquip = false;
    }

    public void SetEquipInfo(long aiEquipID)
    {
        miGuid = aiEquipID;
        mbEquip = true;
    }

    /// <summary>
    /// miGuid is left as it was, so a guid set earlier still takes precedence on click.
    /// </summary>
    public void SetEquipInfo(int aiItemID)
    {
        miItemID = aiItemID;
        mbEquip = true;
    }

    public static ShowTipScript Get(GameObject obj)
    {
        ShowTipScript script = obj.GetComponent<ShowTipScript>();
        if (script == null)
        {
            obj.AddComponent<ShowTipScript>();
        }

        return obj.GetComponent<ShowTipScript>();
    }
    private void OnClick()
    {
        if (mbEquip)
        {
            if (miGuid > 0)
            {
                EquipToolTip.ShowToolTipEx(miGuid, true);
            }
            else
            {
                EquipToolTip.ShowToolTip(miItemID);
            }
        }
        else
        {
            ItemToolTip.ShowToolTip(miItemID);
        }
    }
}
