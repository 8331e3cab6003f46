/*
 * Displays one troop slot in a deployment panel: a ship or monster icon plus a commander attribute
 * label. The slot type decides three things: whether drops are accepted (only eWorldCupMySlot),
 * which table supplies the icon, and which tip opens on click. A drop from another slot swaps both
 * slots' troop id and main-ship flag. A drop from a rent item puts the rented troop here as a
 * non-main ship. Either drop then asks the panel script found in Start to recalculate battle power
 * and reload resources. Call SetSlotID before SetCommander, because RefreshAttr indexes the
 * commander's attributes by the slot id.
 */
using UnityEngine;

public class WorldCupDisposeUI_Slot : MonoBehaviour {
    private WorldCupDisposeUI mMainScript;
    private CommanderArchive mCommanderData;
    private PvpBattleMemory mPvpBattleMemory;
    public UISprite shipImg;
    public UILabel labelAttr;
    public SlotType mCurSlotType;
    /// <summary>
    /// Any value of 0 or below counts as an empty slot: UpdateTroopInfo clears the icon atlas and
    /// OnClick does nothing.
    /// </summary>
    private int miTroopID = -1;
    private bool mbMainShip = false;
    /// <summary>
    /// Stays -1 until SetSlotID; RefreshAttr uses it to index mBattleEyeAttr, and both tip UIs
    /// receive it.
    /// </summary>
    private int miSlotId = -1;

    public enum SlotType
    {
        eWorldCupMySlot, //我的部署
        eWorldCupOtherPlayer,//对手玩家
        eWorldCupOtherMonster,//对手怪物
    }

    public void SetSlotType(SlotType aType)
    {
        mCurSlotType = aType;
    }

    public SlotType GetSlotType()
    {
        return mCurSlotType;
    }

    public void SetSlotID(int aiId)
    {
        miSlotId = aiId;
    }

    public int GetTroopID()
    {
        return miTroopID;
    }

    public bool IsMainShip()
    {
        return mbMainShip;
    }

    /// <summary>
    /// Redraws only on a real change, e.g. calling SetTroopID(1001, false) twice redraws once and
    /// the second call returns false.
    /// </summary>
    public bool SetTroopID(int aiTroopID, bool abMainShip)
    {
        if (miTroopID == aiTroopID && mbMainShip == abMainShip)
        {
            return false;
        }
        miTroopID = aiTroopID;
        mbMainShip = abMainShip;
        UpdateTroopInfo();
        return true;
    }
    
    public void SetCommander(CommanderArchive aCommanderData)
    {
        mCommanderData = aCommanderData;
        RefreshAttr();
    }

    public void SetPvpBattleMemory(PvpBattleMemory aData)
    {
        mPvpBattleMemory = aData;
    }

    void Start()
    {
        // OnDrop calls CalcBattle and LoadRes on the script stored here.
        GameObject uiObject = UIMgr.GetInstence().GetUIObject(PathConfig.WorldCupDisposeUI);
        mMainScript = uiObject.GetComponent<WorldCupDisposeUI>();
    }


    void OnDrop(GameObject obj)
    {
        if (mCurSlotType != SlotType.eWorldCupMySlot)
        {
            return;
        }

        if (!PvpWorldCupManager.MoveShip())// 在跨服联赛半决赛正式冠军赛进行时自己不可以调换部署(并弹提示);
        {
            return;
        }

        // The dragged object may carry either a slot or a rent item; the rent item branch is
        // checked first.
        WorldCupDisposeUI_Slot aSlotComp = obj.GetComponent<WorldCupDisposeUI_Slot>();
        WorldCupRentUI_RentDisposeItem aRentItemComp = obj.GetComponent<WorldCupRentUI_RentDisposeItem>();

        UIDragObject mUIDragObject = obj.GetComponent<UIDragObject>();

        // Sources without an enabled UIDragObject are ignored, so locked or non-draggable items
        // cannot change the deployment.
        if (mUIDragObject == null || !mUIDragObject.enabled)
        {
            return;
        }

        if (aRentItemComp != null)
        {
            // The main panel decides whether the rented troop may be added to my deployment.
            if((SlotType.eWorldCupMySlot == mCurSlotType) && !mMainScript.CheckMyCanAddTroop(aRentItemComp.GetTroopID()))
            {
                return;
            }
            // A rented troop never replaces the main ship; it is always stored with the main-ship
            // flag false.
            if (IsMainShip())//越过等级限制不改变主船
            {
                return;
            }
            this.SetTroopID(aRentItemComp.GetTroopID(), false);
            mMainScript.CalcBattle(mCurSlotType == SlotType.eWorldCupMySlot);
            mMainScript.LoadRes();
            return;
        }

        if (aSlotComp != null)
        {
            // Dragging an empty slot does nothing, but dragging a filled slot onto an empty one
            // moves the troop and leaves the source holding this slot's empty id, which clears its
            // icon.
            if (aSlotComp.GetTroopID() <= 0)
            {
                return;
            }
            // Both values are read before either slot is overwritten, e.g. source (2003, main) and
            // this (1001, not main) become source (1001, not main) and this (2003, main).
            int aiTroopId = aSlotComp.GetTroopID();
            bool abMainShip = aSlotComp.IsMainShip();
            aSlotComp.SetTroopID(this.GetTroopID(), this.IsMainShip());
            this.SetTroopID(aiTroopId, abMainShip);
            mMainScript.CalcBattle(mCurSlotType == SlotType.eWorldCupMySlot);
            mMainScript.LoadRes();
            return;
        }
    }

    void UpdateTroopInfo()
    {
        if (miTroopID <= 0)
        {
            shipImg.atlas = null;
            return;
        }

        // Player slots use the lead or child ship table depending on the main-ship flag; monster
        // slots use the monster table's icon fields.
        if (mCurSlotType == SlotType.eWorldCupMySlot || mCurSlotType == SlotType.eWorldCupOtherPlayer)
        {
            if (IsMainShip())
            {
                LeadShipField tmpLeaderField = Table<LeadShipField>.GetField(miTroopID);
                UIResHelper.SetSpriteImg(shipImg, tmpLeaderField.AtlasDir, tmpLeaderField.spriteName);
            }
            else
            {
                ChildShipField tmpChildField = Table<ChildShipField>.GetField(miTroopID);
                UIResHelper.SetSpriteImg(shipImg, tmpChildField.AtlasDir, tmpChildField.spriteName);
            }
        }
        else if (mCurSlotType == SlotType.eWorldCupOtherMonster)
        {
            MonsterField tmpChildField = Table<MonsterField>.GetField(miTroopID);
            UIResHelper.SetSpriteImg(shipImg, tmpChildField.IconAtlasDir, tmpChildField.mIconSprite);
        }
    }

    void OnClick()
    {
        if (miTroopID <= 0)
        {
            return;
        }
        // An already open MyShipTips window is reused; otherwise ShowUI opens it with these
        // arguments, whose leading value differs between my slot (6) and an opponent slot (7).
        if (mCurSlotType == SlotType.eWorldCupMySlot)
        {
            int aiLocalTroopID = miTroopID;
            GameObject MyShipTipsUIObject = UIMgr.GetInstence().GetUIObject(PathConfig.MyShipTips);
            if (null != MyShipTipsUIObject)
            {
                MyShipTipsUI aMyShipTipsUI = MyShipTipsUIObject.GetComponent<MyShipTipsUI>();
                aMyShipTipsUI.ShowWorldCupTip(aiLocalTroopID, mbMainShip, miSlotId, true);
            }
            else
            {
                UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[] { 6, aiLocalTroopID, mbMainShip, miSlotId, true });
            }
        }
        else if (mCurSlotType == SlotType.eWorldCupOtherPlayer)
        {
            if (miTroopID <= 0)
            {
                return;
            }

            GameObject tmpFormationTip = UIMgr.GetInstence().GetUIObject(PathConfig.MyShipTips);
            // Wraps the memory from SetPvpBattleMemory, which must be called before a click on an
            // opponent slot.
            ArenaStruct arenastruct = new ArenaStruct();
            arenastruct.mPvpBattleData = mPvpBattleMemory;
            if (null != tmpFormationTip)
            {
                FormationTip ContentScript = tmpFormationTip.GetComponent<FormationTip>();
                ContentScript.ShowWorldCupTargetShipTip(miSlotId, arenastruct);
            }
            else
            {

                UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[] { 7, miSlotId, arenastruct });
            }
        }
    }

    void RefreshAttr()
    {
        if (mCurSlotType == SlotType.eWorldCupMySlot || mCurSlotType == SlotType.eWorldCupOtherPlayer)
        {
            // Only player slots read an attribute; the slot id picks which entry of the
            // commander's mBattleEyeAttr is shown.
            AttrValue mAttr = mCommanderData.mBattleEyeAttr[miSlotId];
            string str = string.Empty;

            // For ids below 100, ids 5 and 6 show the value divided by 10 with a percent sign (150
            // becomes "15%"), ids 9, 13 and 15 show the raw value with a percent sign, and the
            // rest show it bare. Every id of 100 or more shows the raw value with a percent sign.
            if (mAttr.mAttrID < 100)
            {
                if (mAttr.mAttrID == 5 || mAttr.mAttrID == 6)
                {
                    str = PlayerInterface.GetAttrNameByID((BasePropertyType)mAttr.mAttrID) + ":" + (mAttr.mValue / 10).ToString() + "%";
                }
                else if (mAttr.mAttrID == 9 || mAttr.mAttrID == 13 || mAttr.mAttrID == 15)
                {
                    str = PlayerInterface.GetAttrNameByID((BasePropertyType)mAttr.mAttrID) + ":" + mAttr.mValue.ToString() + "%";
                }else
                {
                    str = PlayerInterface.GetAttrNameByID((BasePropertyType)mAttr.mAttrID) + ":" + mAttr.mValue.ToString();
                }
            }
            else
            {
                str = PlayerInterface.GetAttrNameByID((BasePropertyType)mAttr.mAttrID) + ":" + mAttr.mValue.ToString()+"%";
            }
            labelAttr.text = str;
            // The label colour comes from the same attribute id as the text.
            labelAttr.color = PlayerInterface.GetAttrColorByID((BasePropertyType)mAttr.mAttrID);
        }
        else
        {
            // Monster slots show no attribute.
            labelAttr.text = string.Empty;
        }
    }
}
