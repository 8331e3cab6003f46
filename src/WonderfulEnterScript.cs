/*
 * An entry button that pulses while an unclaimed player rating award exists. It re-checks on four
 * award and experience events and every 30 seconds of Time.time, and removes its registrations in
 * OnDestroy.
 */
using UnityEngine;


public class WonderfulEnterScript : MonoBehaviour {
    private float mLastUpdate;

	// Use this for initialization
	void Start () {
        EventMgr.RegisterEvent(EventEnum.OnUpdateRecharge, RefreshUI);
        EventMgr.RegisterEvent(EventEnum.OnExpChg, RefreshUI);
        EventMgr.RegisterEvent(EventEnum.OnLvUpAwardSucc, RefreshUI);
        EventMgr.RegisterEvent(EventEnum.OnAwardtUpdate, RefreshUI);
        // Refreshes once right away, with no event argument.
        RefreshUI(null);
	}

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnUpdateRecharge, RefreshUI);
        EventMgr.UnRegisterEvent(EventEnum.OnExpChg, RefreshUI);
        EventMgr.UnRegisterEvent(EventEnum.OnLvUpAwardSucc, RefreshUI);
        EventMgr.UnRegisterEvent(EventEnum.OnAwardtUpdate, RefreshUI);
    }
	
    void Update ()
    {
        float curTime = Time.time;
        // mLastUpdate starts at 0, so the first timed re-check happens once Time.time exceeds 30.
        if ((curTime - mLastUpdate) >30.0f)
        {
            RefreshUI(null);
            mLastUpdate = curTime;
        }
	}

    void RefreshUI(EventArgEx arg)
    {
        bool bGotPresent = false;

        if (PlayerInterface.HaveAnlyAward())                        //有未领的玩家评价奖励
        {
            bGotPresent = true;
        }

        // When an award is pending, the alpha tween is enabled to keep drawing attention.
        // Otherwise the button is held fully opaque.
        if (bGotPresent)
        {
            GetComponent<TweenAlpha>().enabled = true;
        }
        else
        {
            GetComponent<TweenAlpha>().enabled = false;
            GetComponent<UIPanel>().alpha = 1.0f;
        }
    }


    void OnClick()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.PresentUI);
        // Clicking stops the pulse; it comes back on the next refresh if the award is still
        // unclaimed.
        GetComponent<TweenAlpha>().enabled = false;
        GetComponent<UIPanel>().alpha = 1.0f;
    }
}
