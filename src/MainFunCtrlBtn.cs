/*
 * Controls a menu button that blinks when any feature button inside it has something new.
 * RefreshBlink reads each feature's flag from BlinkTipCollect, sets the matching SimpleBlinkBtn
 * and records active features in mFlagSet. This button blinks only while the set is non-empty and
 * toggle is true. A refresh runs on Start and on building, recharge, blink-state and UI-close
 * events, while alliance applications change only the alliance flag. A click copies the tween's
 * direction into toggle and clears the new-function flag.
 */
using UnityEngine;

public class MainFunCtrlBtn : MonoBehaviour {
    public SimpleBlinkBtn friendBtn;
    public SimpleBlinkBtn AllianceBtn;   
    public SimpleBlinkBtn packageBtn;
    public SimpleBlinkBtn deployBtn;
    public SimpleBlinkBtn talentbtn;
    public SimpleBlinkBtn commanderBtn;
    public SimpleBlinkBtn mainshipbtn;
    public SimpleBlinkBtn troopbtn;
    private SimpleBlinkBtn mSelfBtn;
    public bool toggle = true;
    private TweenPosition mSelfPos;

    /// <summary>
    /// Values are cast to byte as keys of mFlagSet; eOpenFunc has no button and only makes this
    /// button blink.
    /// </summary>
    private enum FunType : int
    { 	
        efriend,
        eAlliance,
        ePackage,
        eDeploy,
        eCommander,
        eTalent,
        eMainShip,
        eTroopFactory,
        eOpenFunc        
    }

    /// <summary>
    /// Holds the FunType of every feature currently flagged; its count alone decides IsBlink.
    /// </summary>
    public System.Collections.Generic.HashSet<byte> mFlagSet = new System.Collections.Generic.HashSet<byte>();

    void Awake()
    {
        mSelfBtn = GetComponent<SimpleBlinkBtn>();
        mSelfPos = GetComponent<TweenPosition>();

        // Registered in Awake and removed in OnDestroy, so this button keeps reacting while it is
        // disabled.
        EventMgr.RegisterEvent(EventEnum.OnBuildChang, OnBuildChg);
        EventMgr.RegisterEvent(EventEnum.OnAllianceMemApply, OnAllianceMemApply);
        EventMgr.RegisterEvent(EventEnum.OnBlinkStateChg, RefreshUI);
        EventMgr.RegisterEvent(EventEnum.OnUpdateRecharge, RefreshUI);
        EventMgr.RegisterEvent(EventEnum.OnUIClose, RefreshUI);
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBuildChang, OnBuildChg);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceMemApply, OnAllianceMemApply);
        EventMgr.UnRegisterEvent(EventEnum.OnBlinkStateChg, RefreshUI);
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateRecharge, RefreshUI);
        EventMgr.UnRegisterEvent(EventEnum.OnUIClose, RefreshUI);
    }

    // Use this for initialization
	void Start () {
        RefreshBlink();
	}

    void OnClick()
    {
        // Clearing bNewFuncOpen takes effect at the next RefreshBlink; until then eOpenFunc stays
        // in mFlagSet.
        toggle = mSelfPos.inevrt;
        BlinkTipCollect.bNewFuncOpen = false;
        Refresh();
    }

    void Refresh()
    {
        // The button blinks only when some feature is flagged and toggle is true.
        if (IsBlink()) mSelfBtn.toggle = toggle;
        else mSelfBtn.toggle = false;
    }

    void RefreshBlink()
    {
        // The set is cleared and rebuilt so that features no longer flagged drop out.
        mFlagSet.Clear();

        bool ToggleFriend = BlinkTipCollect.ToggleFriend;
        // The friend flag is ignored while the friend function is not open.
        if (!RelationMgr.IsFunOpen(false)) ToggleFriend = false;
        SetBlink(FunType.efriend, ToggleFriend);
        SetBlink(FunType.eAlliance, BlinkTipCollect.ToggleAlliance);
        SetBlink(FunType.ePackage, BlinkTipCollect.TogglePackage);
        SetBlink(FunType.eDeploy, BlinkTipCollect.ToggleDeploy);
        SetBlink(FunType.eTalent, BlinkTipCollect.bToggleTalent);
        SetBlink(FunType.eCommander, BlinkTipCollect.ToggleCommander);
        SetBlink(FunType.eMainShip, BlinkTipCollect.ShipLvup);
        SetBlink(FunType.eTroopFactory, BlinkTipCollect.ToggleTroop);
        SetBlink(FunType.eOpenFunc, BlinkTipCollect.bNewFuncOpen);
    }

    void SetBlink(FunType ae, bool ab)
    {
        switch(ae)
        {
            case FunType.efriend:
                friendBtn.toggle = ab;
                break;
            case FunType.eAlliance:
                AllianceBtn.toggle = ab;
                break;
            case FunType.ePackage:
                packageBtn.toggle = ab;
                break;
            case FunType.eDeploy:
                deployBtn.toggle = ab;
                break;
            case FunType.eTalent:
                talentbtn.toggle = ab;
                break;
            case FunType.eCommander:
                commanderBtn.toggle = ab;
                break;
            case FunType.eMainShip:
                mainshipbtn.toggle = ab;
                break;
            case FunType.eTroopFactory:
                troopbtn.toggle = ab;
                break;
            default:
            break;
        }
        if(ab)
        {
            mFlagSet.Add((byte)ae);
        }
        else
        {
            mFlagSet.Remove((byte)ae);
        }
        // Any active flag sets toggle back to true, undoing a false value set by a click.
        if (IsBlink()) toggle = true;
        Refresh();
    }

    bool IsBlink()
    {
        return mFlagSet.Count > 0;
    }

    void RefreshUI(EventArgEx arg)
    {
        RefreshBlink();
    }

    void OnBuildChg(EventArgEx arg)
    {
        RefreshBlink();
    }

    void OnAllianceMemApply(EventArgEx arg)
    {
        // Alliance blinking needs an alliance ID above zero and a true first event argument.
        SetBlink(FunType.eAlliance, Player.PlayerBase.muAllianceID > 0 && (bool)arg.Get(0));
    }
}
