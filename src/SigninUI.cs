/*
 * Builds the month's sign-in grid. Awake works out how many days the current server month has and
 * resets the signed-day count when the stored month differs. It also clears the VIP bonus flag
 * when the stored VIP date isn't today, then creates one slot per day. Flush, called from
 * SigninMain, gives each slot its day index and repositions the table, and FlushTimes shows the
 * signed-day count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SigninUI : MonoBehaviour
{
    public GameObject ParentObj;

    public UITable uitab;

    public GameObject Tamplate;

    public UILabel SigninNum;

    public UILabel SigninMonth;

    private List<GameObject> mObjList = new List<GameObject>();

    /// <summary>
    /// Default that Awake replaces with the length of the current month.
    /// </summary>
    private int mMaxDay = 31;

    private void Awake()
    {
        DateTime dateTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        if (dateTime.Month == 4 || dateTime.Month == 6 || dateTime.Month == 9 || dateTime.Month == 11)
        {
            this.mMaxDay = 30;
        }
        else if (dateTime.Month == 2)
        {
            // February counts 29 days when the year is divisible by 4, otherwise 28.
            if (dateTime.Year % 4 == 0)
            {
                this.mMaxDay = 29;
            }
            else
            {
                this.mMaxDay = 28;
            }
        }
        else
        {
            this.mMaxDay = 31;
        }
        MDInfo signinMonth = GameMD.MD_SIGNIN_MONTH;
        int storedMonth = Player.PlayerBase.GetPlayerParam(signinMonth.mIndex, signinMonth.mStart, signinMonth.mLen);
        // In a new month the count starts over at zero, so slot 0 becomes the next day to sign.
        if (storedMonth != dateTime.Month)
        {
            MDInfo signinDay = GameMD.MD_SIGNIN_DAY;
            Player.PlayerBase.SetPlayerParam(signinDay.mIndex, signinDay.mStart, signinDay.mLen, 0u);
        }
        MDInfo vipDate = GameMD.MD_VIP_DATE;
        int dayCount = GameTool.GetDayCount(Player.GetCurServerTime());
        int playerMD = Player.PlayerBase.GetPlayerMD(vipDate);
        // The VIP bonus flag lasts only through the day recorded in MD_VIP_DATE.
        if (dayCount != playerMD)
        {
            Player.PlayerBase.SetPlayerMD(GameMD.MD_VIP_REWARD, 0);
        }
        // Slots are created here but only filled in by Flush.
        this.CreateObj();
        this.SigninMonth.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.CurSiginMonth), dateTime.Month);
    }

    private void Start()
    {
        this.FlushTimes();
    }

    public void Flush()
    {
        this.uitab.repositionNow = true;
        for (int i = 0; i < this.mObjList.Count; i++)
        {
            this.mObjList[i].SetActive(true);
            // Each slot's list index is its day index.
            this.mObjList[i].GetComponent<SigninSlot>().Init(i);
        }
        this.uitab.Reposition();
    }

    public void CreateObj()
    {
        for (int i = 0; i < this.mMaxDay; i++)
        {
            GameObject item = NGUITools.AddChild(this.ParentObj, this.Tamplate);
            this.mObjList.Add(item);
        }
    }

    public void FlushTimes()
    {
        MDInfo signinDay = GameMD.MD_SIGNIN_DAY;
        int signinCount = Player.PlayerBase.GetPlayerParam(signinDay.mIndex, signinDay.mStart, signinDay.mLen);
        this.SigninNum.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.CurSiginCount), signinCount);
    }
}
