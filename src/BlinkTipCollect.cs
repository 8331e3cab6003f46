/*
 * Holds static flags that mark game features as needing a blink reminder, and raises
 * OnBlinkStateChg through EventMgr when most of them change. For flags tied to a UI path, setting
 * true stores true only when UIMgr has no object loaded for that path, so no reminder is kept for
 * a screen already open. Setting one of those flags to false clears it. Readers poll the getters,
 * and ClearToggle resets fields directly without firing the event.
 */
using UnityEngine;


public class BlinkTipCollect
{
    private static bool mbTogglePackage = false;

    private static bool mbToggleDeploy = false;
    private static bool mbToggleFubenNext = false;
    private static bool mbToggleItem = false;
    private static bool mbToggleMaterial = false;
    private static bool mbToggleTalent = false;
    private static bool mbToggleAlliance = false;
    private static bool mbToggleCommander = false;
    private static bool mbToggleTechCenter = false;
    private static bool mbToggleFriend = false;
    private static bool mbToggleGem = false;
    private static bool mbToggleShipLvup = false;
    private static bool mbTroopFactory = false;

    /// <summary>
    /// Unlike most flags here, this one has no UI check and is stored exactly as given.
    /// </summary>
    private static bool mbNewFuncOpen = false;

    /// <summary>
    /// Raises one event with no arguments, so a listener cannot tell which flag changed and must
    /// re-read the getters it cares about.
    /// </summary>
    private static void OnToggleChg()
    {
        EventMgr.FireEvent(EventEnum.OnBlinkStateChg);
    }

    public static bool ToggleFriend
    {
        get { return mbToggleFriend; }
        set 
        {
            // The old value is captured so the event fires only on a real transition; setting true
            // twice while FriendUI is closed fires once.
            bool bLastValue = mbToggleFriend;
            if (value)
            {
                // A non-null UI object means FriendUI is loaded, so the request to blink is
                // dropped and the flag ends false; with the UI absent it ends true.
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.FriendUI) != null;
                mbToggleFriend = !bOpen;
            }
            else
            {
                mbToggleFriend = false;
            }
            if (bLastValue != mbToggleFriend)
            {
                OnToggleChg();
            }
        }
    }

    public static bool TogglePackage
    {
        get { return mbTogglePackage; }
        set 
        {
            bool bLastValue = mbTogglePackage;
            if (value)
            {
                // Same rule as ToggleFriend, keyed on the package UI path that bToggleItem,
                // bToggleMaterial and bToggleGem also check.
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.PackageUIDir) != null;
                mbTogglePackage = !bOpen;
            }
            else
            {
                mbTogglePackage = false;
            }
            if (bLastValue != mbTogglePackage)
            {
                OnToggleChg();
            }
        }
    }

    /// <summary>
    /// Shares the package UI check but keeps no previous value and fires no event, so
    /// OnBlinkStateChg listeners are not told when this flag changes.
    /// </summary>
    public static bool bToggleItem
    {
        get { return mbToggleItem; }
        set 
        {
            if (value)
            {
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.PackageUIDir) != null;
                mbToggleItem = !bOpen;
            }
            else
            {
                mbToggleItem = value;
            }
        }
    }

    public static bool bToggleTalent
    {
        get { return mbToggleTalent; }
        set 
        {
            bool bLastValue = mbToggleTalent;
            if (value)
            {
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.TalentUIPath) != null;
                mbToggleTalent = !bOpen;
            }
            else
            {
                mbToggleTalent = false;
            }
            if (bLastValue != mbToggleTalent)
            {
                OnToggleChg();
            }
        }
    }

    /// <summary>
    /// Same shape as bToggleItem: UI-guarded on the package path, no change event.
    /// </summary>
    public static bool bToggleMaterial
    {
        get { return mbToggleMaterial; }
        set 
        {
            if (value)
            {
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.PackageUIDir) != null;
                mbToggleMaterial = !bOpen;
            }
            else
            {
                mbToggleMaterial = value;
            }
        }
    }

    /// <summary>
    /// Same shape as bToggleItem: UI-guarded on the package path, no change event.
    /// </summary>
    public static bool bToggleGem
    {
        get { return mbToggleGem; }
        set 
        {
            if (value)
            {
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.PackageUIDir) != null;
                mbToggleGem = !bOpen;
            }
            else
            {
                mbToggleGem = value;
            }
        }
    }

    /// <summary>
    /// Stored as given with no UI check; the event fires only when the value flips.
    /// </summary>
    public static bool bNewFuncOpen
    {
        get { return mbNewFuncOpen; }
        set
        {
            bool bLastValue = mbNewFuncOpen;
            mbNewFuncOpen = value;
            if (bLastValue != mbNewFuncOpen)
            {
                OnToggleChg();
            }
        }
    }

    public static bool ToggleDeploy
    {
        get
        {
            // The getter returns false whatever mbToggleDeploy holds, while the setter still
            // tracks the stored flag and fires the event on its transitions.
            return false;
        }
        set
        {
            bool bLastValue = mbToggleDeploy;
            if (value)
            {
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.BattleDispose) != null;
                mbToggleDeploy = !bOpen;
            }
            else
            {
                mbToggleDeploy = false;
            }
            if (bLastValue != mbToggleDeploy)
            {
                OnToggleChg();
            }
        }
    }

    /// <summary>
    /// Plain stored flag: no UI check and no event.
    /// </summary>
    public static bool ToggleFubenNext
    {
        get
        {
            return mbToggleFubenNext; 
        }
        set 
        {
            mbToggleFubenNext = value;
        }
    }

    /// <summary>
    /// No UI check; any change of value fires the event.
    /// </summary>
    public static bool ToggleAlliance
    {
        get { return mbToggleAlliance; }
        set 
        {
            bool bLastValue = mbToggleAlliance;
            mbToggleAlliance = value;
            if (bLastValue != mbToggleAlliance)
            {
                OnToggleChg();
            }
        }
    }
    public static bool ToggleCommander
    {
        get { return mbToggleCommander; }
        set 
        {
            bool bLastValue = mbToggleCommander;
            if (value)
            {
                // Guarded on the commander UI path; the event fires only on a transition.
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.CommanderUIdir) != null;
                mbToggleCommander = !bOpen;
            }
            else
            {
                mbToggleCommander = false;
            }
            if (bLastValue != mbToggleCommander)
            {
                OnToggleChg();
            }
        }
    }

    public static bool ShipLvup
    {
        get { return mbToggleShipLvup; }
        set 
        {
            bool bLastValue = mbToggleShipLvup;
            if (value)
            {
                // Guarded on the ship factory UI path; the event fires only on a transition.
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.ShipFactoryUI) != null;
                mbToggleShipLvup = !bOpen;

            }
            else
            {
                mbToggleShipLvup = false;
            }
            if (bLastValue != mbToggleShipLvup)
            {
                OnToggleChg();
            }
        }
    }

    public static bool ToggleTroop
    {
        get { return mbTroopFactory; }
        set 
        {
            bool bLastValue = mbTroopFactory;
            if (value)
            {
                // Guarded on the troop factory UI path; the event fires only on a transition.
                bool bOpen = UIMgr.GetInstence().GetUIObject(PathConfig.TroopFactoryUI) != null;
                mbTroopFactory = !bOpen;
            }
            else
            {
                mbTroopFactory = false;
            }
            if (bLastValue != mbTroopFactory)
            {
                OnToggleChg();
            }
        }
    }

    /// <summary>
    /// Plain stored flag: no UI check and no event.
    /// </summary>
    public static bool ToggleTechCenter
    {
        get { return mbToggleTechCenter; }
        set { mbToggleTechCenter = value; }
    }

    /// <summary>
    /// Writes fields directly instead of going through the setters, so no OnBlinkStateChg fires
    /// even when a flag was true; mbToggleAlliance, mbToggleCommander and mbNewFuncOpen keep their
    /// values.
    /// </summary>
    public static void ClearToggle()
    {
        mbTogglePackage = false;
        mbToggleDeploy = false;
        mbToggleFubenNext = false;
        mbToggleItem = false;
        mbToggleMaterial = false;
        mbToggleTalent = false;
        mbToggleTechCenter = false;
        mbToggleFriend = false;
        mbToggleGem = false;
        mbToggleShipLvup = false;
        mbTroopFactory = false;
    }
}
