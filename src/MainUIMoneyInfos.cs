/*
 * Shows the player's currency amounts in an array of labels and plays per-currency scale tweens.
 * The labels are filled on Start and again each time EventMgr fires OnMoneyChange, and OnDestroy
 * removes that handler. Label i shows currency (CurrencyType)i, and tween index curType refers to
 * the same currency slot. A tween started by TweenScale restarts itself through onRotFinished each
 * time it ends.
 */
using UnityEngine;

public class MainUIMoneyInfos : MonoBehaviour
{
    public UILabel[]    MoneyLbs;
    public TweenScale[] MoneyTweeners;

    /// <summary>
    /// The tweens run from mToScale to mFromScale, so each pass shrinks from 50x50 to 29x27.
    /// </summary>
    public Vector3 mFromScale = new Vector3(29f,27f,1f);
    public Vector3 mToScale = new Vector3(50f, 50f, 1f);
    void Start()
    {
        UpdateLabels();
        RegEvents();
    }

    void OnDestroy()
    {
        UnRegEvents();
    }

    void RegEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnMoneyChange, onMoneyChange);
    }

    void UnRegEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnMoneyChange, onMoneyChange);
    }

    void onMoneyChange(EventArgEx arg)
    {
        UpdateLabels();
    }

    void UpdateLabels()
    {
        // Walks a fixed 17 currency slots. With 5 labels, slots 0–4 are written and 5–16 are
        // skipped.
        for (int i = 0; i < 17; i++)
        {
            if (i >= MoneyLbs.Length)
            {
                continue;
            }
            MoneyLbs[i].text = string.Empty + Player.PlayerBase.GetCurrencyCount((CurrencyType)i);
        }
    }


    public void TweenScale(int curType)
    {
        TweenScale  targetTrans   = null;

        if (curType >= MoneyTweeners.Length)
        {
            return;
        }

        targetTrans   = MoneyTweeners[curType];
        if (targetTrans == null) { return; }
        targetTrans.onFinished = onRotFinished;
        targetTrans.from = mToScale;
        targetTrans.to = mFromScale;
        targetTrans.enabled = true;
        targetTrans.Reset();
        targetTrans.Play(true);
    }

    void ToFromScale(int curType)
    {
        TweenScale targetTrans = null;

        if (curType >= MoneyTweeners.Length)
        {
            return;
        }

        targetTrans = MoneyTweeners[curType];
        if (targetTrans == null) { return; }
        // Re-attaching onRotFinished makes every finish call back into this method, so the tween
        // replays after each pass.
        targetTrans.onFinished = onRotFinished;
        targetTrans.from = mToScale;
        targetTrans.to = mFromScale;
        targetTrans.enabled = true;
        targetTrans.Reset();
        targetTrans.Play(true);
    }
    void onRotFinished(UITweener tween)
    {
        int finishedtype = GetTweenFinishedType(tween);

        ToFromScale(finishedtype);
    }
    int GetTweenFinishedType(UITweener tween)
    {
        for (int i = 0; i < MoneyTweeners.Length; i++)
        {
            if (MoneyTweeners[i] == tween)
            {
                return i;
            }
        }
        // A tween not found in the array maps to slot 0, so slot 0's tween is the one restarted.
        return 0;
    }
}
