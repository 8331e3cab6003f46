/*
 * Shows one bought troop's name and ship sprite in the rent list and opens its tip on click. It
 * also accepts an arrangement slot dragged back onto it, which empties that slot.
 */
using UnityEngine;

public class WorldCupRentUI_RentDisposeItem : MonoBehaviour
{
	public UILabel		labelName;
	public UISprite		spriteShip;
	private int			miTroopID = 0;
	
	public void SetTroopID(int aiTroopID)
	{
		miTroopID = aiTroopID;
		RefreshUI();
	}

	public int GetTroopID()
	{
		return miTroopID;
	}

	// Use this for initialization
	void Start () 
	{

	}
	
	void RefreshUI()
	{
		// Name and sprite come from the ChildShipField row with this troop ID.
		ChildShipField shipInfo = Table<ChildShipField>.GetField(miTroopID);
		labelName.text = shipInfo.mName;
		UIResHelper.SetSpriteImg(spriteShip , shipInfo.AtlasDir, shipInfo.spriteName, false);
	}
	
	void OnDrop(GameObject obj) 
	{
		// A drop counts only if it is one of the player's world cup slots, holds a troop, is not
		// the main ship, and PvpWorldCupManager.MoveShip allows the move.
		WorldCupDisposeUI_Slot slotScript = obj.GetComponent<WorldCupDisposeUI_Slot>();
		if (slotScript != null)
		{
			if (slotScript.IsMainShip())
			{
				return;
			}
			
			if (slotScript.GetTroopID() <= 0)
			{
				return;
			}

			if (slotScript.GetSlotType() != WorldCupDisposeUI_Slot.SlotType.eWorldCupMySlot)
			{
				return;
			}
			
            if (!PvpWorldCupManager.MoveShip())
            {
                return;
            }
            
			// Setting -1 empties the slot; battle power is recalculated only if that succeeded and
			// the arrangement screen is open.
			if (slotScript.SetTroopID(-1, false))
			{
                GameObject disposeUI = UIMgr.GetInstence().GetUIObject(PathConfig.WorldCupDisposeUI);
                if (disposeUI == null)
                {
                    return;
                }

                WorldCupDisposeUI disposeScript = disposeUI.GetComponent<WorldCupDisposeUI>();
                if (disposeScript == null)
                {
                    return;
                }

				disposeScript.CalcBattle(true);
			}
		}
	}
	
	void OnClick()
	{
		if (miTroopID <= 0)
		{
			return;
		}
		
		// Reuses an open tip screen; otherwise it opens one with the award tip type and this
		// troop.
		GameObject tipUI = UIMgr.GetInstence().GetUIObject( PathConfig.ShipTips );
        if (null != tipUI)
        {
            tipUI.GetComponent<FormationTip>().ShowWorldCupTip(miTroopID, false);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, (int)ShipTipsType.WorldCupTroopAward, miTroopID, false);
        }
		
	}
}
