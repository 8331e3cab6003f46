/*
 * Counts a number of seconds down on the attached UILabel. Each frame it reads the tick clock and
 * subtracts whole elapsed seconds, then refreshes the text and calls onTimeEnd when the count
 * reaches zero.
 */
using System;
using UnityEngine;

public class TimeLabel : MonoBehaviour
{
    public delegate void OnTimeEnd();

    private long mlTime;

    private ulong mulTickCout;

    public string mstrTemp = string.Empty;

    private UILabel mLabel;


    public OnTimeEnd onTimeEnd;


    public bool mbNoSecond;


    /// <summary>
    /// Negative values are clamped to 0. The current second is recorded as the reference point for
    /// later countdown.
    /// </summary>
    public void SetTimer(long alSecondTime)
    {
        mlTime = alSecondTime;
        if (mlTime < 0L)
        {
            mlTime = 0L;
        }
        mulTickCout = (ulong) ((Int64)TimeUtil.TickCount/1000);
        RefreshTime();
    }


    private void Start()
    {
        // If SetTimer runs before Start, the label is still unset and the text first appears on
        // the next elapsed second.
        mLabel = gameObject.GetComponent<UILabel>();
    }


    private void Update()
    {
        // A zero count stops updating, so onTimeEnd fires once per countdown and never for
        // SetTimer(0).
        if (mlTime == 0L)
        {
            return;
        }
        ulong nowSecond = (ulong) (TimeUtil.TickCount/1000);
        if (nowSecond > mulTickCout)
        {
            // Subtracts every second that passed since the last change, so a stalled frame still
            // counts down correctly.
            mlTime -= (long) (nowSecond - mulTickCout);
            mulTickCout = nowSecond;
            if (mlTime <= 0L)
            {
                mlTime = 0L;
                if (onTimeEnd != null)
                {
                    onTimeEnd();
                }
            }
            RefreshTime();
        }
    }


    private void RefreshTime()
    {
        if (mLabel != null)
        {
            string timeText = string.Empty;
            if (mstrTemp.Length == 0)
            {
                timeText = GameTool.GetStrTimeBySecond((int) mlTime);
            }
            else
            {
                // mstrTemp is a format string whose {0} receives the time text.
                timeText = string.Format(mstrTemp, GameTool.GetStrTimeBySecond((int) mlTime));
            }
            if (mbNoSecond)
            {
                string[] parts = timeText.Split(new char[]
                {
                    ':'
                });
                // Keeps the first two colon-separated fields, so 01:02:03 becomes 01:02.
                timeText = parts[0] + ":" + parts[1];
            }
            mLabel.text = timeText;
        }
    }
}
