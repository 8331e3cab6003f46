/*
 * A holiday page that lists one WonderfulAwardUI_HolidayItem per activity id and titles itself
 * with the date range those activities cover. SetHolidayIds must be called before Start, which
 * builds the items and formats the title once.
 */
using UnityEngine;

public class WonderfulAwardUI_Holiday : MonoBehaviour
{
    public GameObject panelFather;
    public GameObject panelTemplate;
    public UILabel labelTitle;

    private int[] mActivityIds;

    public void SetHolidayIds(int[] aIds)
    {
        mActivityIds = aIds;
    }

    void Start()
    {
        RefreshUI();
    }

    void RefreshUI()
    {
        RefreshTitle();
        RefreshDynObj();
    }

    void RefreshTitle()
    {
        labelTitle.text = GetTitleContent();
    }

    void RefreshDynObj()
    {
        for (int i = 0; i < mActivityIds.Length; ++i)
        {
            GameObject obj = NGUITools.AddChild(panelFather, panelTemplate);
            obj.SetActive(true);
            obj.transform.localPosition = panelTemplate.transform.localPosition;

            // Items get 1-based positions, which HolidayItem turns into a number string for its
            // title.
            obj.GetComponent<WonderfulAwardUI_HolidayItem>().SetInfo(mActivityIds[i], i+1);
        }

        panelFather.GetComponent<UITable>().repositionNow = true;
    }

    string GetTitleContent()
    {
        // labelTitle.text is a format string with four placeholders; once it is replaced none are
        // left, so the title can be formatted only once.
        string content = labelTitle.text;

        int startMonth, endMonth, startDay, endDay;
        startMonth = endDay = 99;
        startDay = endMonth = 0;

        foreach (int aId in mActivityIds)
        {
            int curMonth, curDay;
            GetOpenMonthAndDay(aId, out curMonth, out curDay);
            // startMonth/endDay track the earliest (month, day) and endMonth/startDay the latest,
            // so the format receives earliest month, earliest day, latest month, latest day; ids
            // opening on 2/10 and 2/14 give 2, 10, 2, 14.
            if (startMonth > curMonth || (startMonth == curMonth && endDay > curDay))
            {
                startMonth = curMonth;
                endDay = curDay;
            }

            if (endMonth < curMonth || (endMonth == curMonth && startDay < curDay))
            {
                endMonth = curMonth;
                startDay = curDay;
            }
        }

        string ret = string.Format(content, startMonth, endDay, endMonth, startDay);
        return ret;
    }

    void GetOpenMonthAndDay(int aiActivityId, out int aiMonth, out int aiDay)
    {
        // Month and day are the lowest set bits in 1..12 and 1..31; a mask with none of them set
        // leaves 0.
        aiMonth = aiDay = 0;
        ActivityOpenField field = Table<ActivityOpenField>.GetField(aiActivityId);
        for (int i = 1; i < 13; ++i)
        {
            if (field.mMonFlag.IsSetBit(i))
            {
                aiMonth = i;
                break;
            }
        }
        for (int i = 1; i < 32; ++i)
        {
            if (field.mDayFlag.IsSetBit(i))
            {
                aiDay = i;
                break;
            }
        }
    }
}
