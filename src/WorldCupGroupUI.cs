/*
 * Lists the entries of PvpWorldCupManager.EnemyData as child rows, shows win and loss totals, and
 * shows a time tip. On enable it creates one row per entry under mRoot and asks the UITable to
 * reposition. On disable it destroys those rows, so each enable starts from an empty list. The
 * time tip uses the same window test and day-hour-minute breakdown as the bracket view, but takes
 * activity 14 as the start.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldCupGroupUI : MonoBehaviour
{
    public GameObject mChildObj;
    public Transform mRoot;
    public UILabel mWinLabel;
    public UILabel mLoseLabel;
    public UIScrollBar mBar;
    public GameObject mRuleBtn;
    public UILabel LeftTimeLb;
    public int ExplainID;

    /// <summary>
    /// Rows created by CreateChildUI. Clear destroys them so that re-enabling does not duplicate
    /// rows.
    /// </summary>
    List<GameObject> mObjList = new List<GameObject>();
    

    private void OnEnable()
    {
        UIEventListener.Get(mRuleBtn).onClick += OnClickRuleBtn;
        CreateChildUI();
        CheckTimeTip();
    }

    private void OnDisable()
    {
        UIEventListener.Get(mRuleBtn).onClick -= OnClickRuleBtn;
        Clear();
    }

    void CreateChildUI()
    {
        int win_count = 0;
        int lose_count = 0;
        foreach (KeyValuePair<uint, PvpWorldCupEnemyDataMsg> it in PvpWorldCupManager.EnemyData)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(mChildObj);
            Transform trans = obj.transform;
            trans.parent = mRoot;
            trans.localPosition = Vector3.zero;
            trans.localScale = new Vector3(1, 1, 1);
            obj.SetActive(true);
            obj.GetComponent<WorldCupGroupUI_Child>().Init(it.Value);
            mObjList.Add(obj);

            // Flag 1 counts as a win and flag 2 as a loss. Any other value adds to neither count,
            // but its row is still created.
            if (it.Value.m_uBatFlag == 1)
            {
                ++win_count;
            }
            else if (it.Value.m_uBatFlag == 2)
            {
                ++lose_count;
            }
        }

        mWinLabel.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.WinCount), win_count);
        mLoseLabel.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.LostCount), lose_count);

        UITable tb = mRoot.GetComponent<UITable>();
        // Setting repositionNow lays out the new rows on the table's next update rather than right
        // away.
        tb.repositionNow = true;
        UIMgr.GetInstence().GetUIObject(PathConfig.WorldCupRentUI).GetComponent<WorldCupRentUI>().LoadRes();
    }

    void Clear()
    {
        foreach (GameObject it in mObjList)
        {
            GameObject.Destroy(it);
        }

        mObjList.Clear();
    }
    
    void OnClickRuleBtn(GameObject obj)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, ExplainID);
    }

    void CheckTimeTip()
    {
        if(IsNeedTimeTip())
        {
            //show
            UpdateTimeLabel();
            ShowTimeLabel();
            return;
        }

        //hide
        HideTimeLabel();
    }

    /// <summary>
    /// Same rule as the bracket view, except the window starts at activity 14. It returns true only
    /// before that start or once activity 19 has ended.
    /// </summary>
    bool IsNeedTimeTip()
    {
        uint uCurTime = ActivityOpenLogic.GetRecentlyStartTime(14);//分组赛时间
        uint uOverTime = ActivityOpenLogic.GetRecentlyEndTime(19); //决赛时间

        uint uCurServerTime = Player.GetCurServerTime();

        if (uCurTime > uOverTime)
        {
            return false;
        }
        if (uCurServerTime < uOverTime && uCurServerTime >= uCurTime)
        {
            return false;
        }

        return true;
    }

    void HideTimeLabel()
    {
        if (LeftTimeLb != null)
        {
            LeftTimeLb.gameObject.SetActive(false);
        }
    }

    void ShowTimeLabel()
    {
        if (LeftTimeLb != null)
        {
            LeftTimeLb.gameObject.SetActive(true);
        }
    }

    void UpdateTimeLabel()
    {
        if (LeftTimeLb == null)
        {
            return;
        }

        int nDay = 0;
        int nHour = 0;
        int nMinute = 0;

        uint uCurTime = ActivityOpenLogic.GetRecentlyStartTime(14);//分组赛时间
        uint uOverTime = ActivityOpenLogic.GetRecentlyEndTime(19); //决赛时间

        uint uCurServerTime = Player.GetCurServerTime();

        // Negative values from the wrapped uint difference are clamped to 0, so a window that has
        // already started shows 0 days, 0 hours, 0 minutes.
        int nSecond = (int)(uCurTime - uCurServerTime);
        int nSecondEnd = (int)(uOverTime - uCurServerTime);

        if (nSecond < 0)
        {
            nSecond = 0;
        }

        if (nSecondEnd < 0)
        {
            nSecondEnd = 0;
        }

        nDay = Mathf.FloorToInt(nSecond / 86400.0f);
        nHour = Mathf.FloorToInt(nSecond % 86400.0f / 3600.0f);
        nMinute = Mathf.FloorToInt(nSecond / 60.0f % 60);
        LeftTimeLb.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.WorldCupTimeTip_2), nDay.ToString(), nHour.ToString(), nMinute.ToString());
    }
    
}
