/*
 * Waiting overlay keyed by WaitUpdateType. Each WaitUpdateUI registers itself in Awake under its
 * type, Normal by default and State for StateWaitUpdate, in a static dictionary and then hides.
 * The static ShowWaitUpdate looks up the UI for the type and shows its text, but its panel only
 * renders after showTime seconds have accumulated. CloseWaitUpdate hides every registered UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateWaitUpdate : WaitUpdateUI
{
    protected override WaitUpdateType GetWaitUpdateType()
    {
        return WaitUpdateType.State;
    }

}

public class WaitUpdate
{
    /// <summary>
    /// A later registration of the same type replaces the earlier UI.
    /// </summary>
    private static Dictionary<WaitUpdateType, WaitUpdateUI> mUIDic = new Dictionary<WaitUpdateType, WaitUpdateUI>();

    public static void RegisterUI(WaitUpdateUI targetUI, WaitUpdateType waitUpdateType)
    {
        if (mUIDic.ContainsKey(waitUpdateType))
        {
            mUIDic[waitUpdateType] = targetUI;
        }
        else
        {
            mUIDic.Add(waitUpdateType, targetUI);
        }
    }

    public static void ShowWaitUpdate(string p_text, float p_waittime = 0f, bool p_showtip = false, WaitUpdateType waitType = WaitUpdateType.Normal)
    {
        // The dictionary indexer throws KeyNotFoundException if no UI of that type has registered
        // yet.
        mUIDic[waitType].ShowWaitUpdate(p_text, p_waittime, p_showtip);
    }

    public static void CloseWaitUpdate()
    {
        foreach (var kvp in mUIDic)
        {
            WaitUpdateUI waitUI = kvp.Value;
            // Uses Unity's null check, so destroyed UIs left in the dictionary are skipped.
            if (waitUI != null)
            {
                waitUI.CloseWaitUpdate();
            }
        }
    }
}

public class WaitUpdateUI : MonoBehaviour
{
    public float showTime = 1f;

    public UILabel incLabel;

    public UILabel textLabel;

    public UILabel tipLabel;

    private float mWaitTime = 0;

    void Awake()
    {
        //按等待类型注册，区分不同的等待UI
        WaitUpdate.RegisterUI(this, GetWaitUpdateType());
        gameObject.SetActive(false);
    }

    void Start()
    {
        // Advances the dot animation every 0.5 seconds.
        InvokeRepeating("ShowTextAni", 0f, 0.5f);
    }

    void ShowTextAni()
    {
        // Cycles through ".", "..", "..." and then "...." which is longer than 3, so the text
        // resets to empty.
        incLabel.text = incLabel.text + ".";
        if (incLabel.text.Length > 3)
        {
            incLabel.text = string.Empty;
        }
    }

    void Update()
    {
        if (this.gameObject.activeSelf)
        {
            mWaitTime += Time.deltaTime;
            // With showTime 1, a wait time of 0 shows the panel after 1 second, and 0.8 shows it
            // after 0.2 seconds.
            if (mWaitTime >= showTime)
            {
                gameObject.GetComponent<UIPanel>().enabled = true;
            }
        }
    }

    protected virtual WaitUpdateType GetWaitUpdateType()
    {
        return WaitUpdateType.Normal;
    }

    public virtual void ShowWaitUpdate(string p_text, float p_waittime, bool p_showtip)
    {
        mWaitTime = p_waittime;
        textLabel.text = p_text;
        gameObject.SetActive(true);
        // The panel is disabled so nothing draws until Update re-enables it after the delay.
        gameObject.GetComponent<UIPanel>().enabled = false;
        tipLabel.gameObject.SetActive(p_showtip);
    }

    public virtual void CloseWaitUpdate()
    {
        // Restores the text alpha to 1 before hiding.
        textLabel.color = new Color(textLabel.color.r, textLabel.color.g, textLabel.color.b, 1f);
        gameObject.SetActive(false);
    }
}
