/*
 * Toggles a group of effect menus from a main UI button and keeps them in step with UI events.
 * While enabled it listens for OnUIOpen and OnChangeUI. Opening any UI other than the guidance
 * mask, guidance dialog or public chat stops the main UI animations, closes menus 0 to 2 and fires
 * OnUIClose with false. OnClick ignores the click while mMainUI reports a running animation.
 * Otherwise it flips menu 0 and sets the other menus to the opposite of menu 0's former state.
 */
using UnityEngine;

public class UIHomeBtnTest2 : MonoBehaviour {

    public UIEffectMenu[] effectMenus;

    public bool defaultState = false;

    public MainUIEx mMainUI = null;

    public MainUI   mUI     = null;


    void OnEnable()
    {
        EventMgr.RegisterEvent(EventEnum.OnUIOpen, OnUIOpen);
        EventMgr.RegisterEvent(EventEnum.OnChangeUI, OnChangeUI);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnUIOpen, OnUIOpen);
        EventMgr.UnRegisterEvent(EventEnum.OnChangeUI, OnChangeUI);
    }

    void OnUIOpen(EventArgEx arg)
    {
        string name = arg.Get<string>(0);

        if (name == PathConfig.GuidanceMaskUIPath)
        {
            return;
        }
        if (name == PathConfig.GuidanceDialogUIPath)
        {
            return;
        }
        if (name == PathConfig.PublicChatUI)
        {
            return;
        }

        OtherAnim();
        // Indexes 0 to 2 directly, so a non-empty effectMenus needs at least three entries.
        ChangeState(0, false);
        ChangeState(1, false);
        ChangeState(2, false);

       EventMgr.FireEvent(EventEnum.OnUIClose, false);
    }

    void OnChangeUI(EventArgEx arg)
    {
        if (effectMenus.Length <= 0)
        {
            return;
        }

        bool state = arg.Get<bool>(0);

        OtherAnim();
        // False closes menu 0 and opens menus 1 and 2. True closes all three.
        if (!state)
        {
            ChangeState(0, state);
            ChangeState(1, !state);
            ChangeState(2, !state);
        }
        else
        {
            ChangeState(0, false);
            ChangeState(1, false);
            ChangeState(2, false);
        }

    }

    public void OnClick()
    {
        if (null != mMainUI)
        {
            if (mMainUI.IsDoAnim(false, true))
            {
                return;
            }
        }

        if (null != mUI)
        {
            mUI.DestoryAnim();
        }

        EventMgr.FireEvent(EventEnum.OnClickMainAnimUI);
        defaultState = !defaultState;

        EffectMenu();
    }

    void EffectMenu()
    {
        if (effectMenus.Length <= 0)
        {
            return;
        }

        // Reads menu 0's state before toggling it. For example, if it was open, it closes and
        // every later menu is closed too.
        bool state = effectMenus[0].state;
        if (state)
        {
            effectMenus[0].Close();
        }
        else
        {
            effectMenus[0].Open();
        }
        for (int i = 1; i < effectMenus.Length; i++)
        {
            ChangeState(i, !state);
        }
    }

    void ChangeState(int nIndex, bool bOpen)
    {
        if (effectMenus.Length <= 0)
        {
            return;
        }

        if (null != effectMenus[nIndex])
        {
            // Open or Close is called only when the current state differs from the one requested,
            // and null entries are skipped.
            if (effectMenus[nIndex].state && !bOpen)
            {
                effectMenus[nIndex].Close();
            }
            else if (!effectMenus[nIndex].state && bOpen)
            {
                effectMenus[nIndex].Open();
            }
        }
    }

    void OtherAnim()
    {
        if (null != mMainUI)
        {
            mMainUI.IsDoAnim(true, false);
            mMainUI.IsDoAnim(false, false);
        }

        if (null != mUI)
        {
            mUI.DestoryAnim();
        }
    }
}
