/*
 * Shows one building's troop production queue as a three-column grid with at least six slots.
 * OnEnable holds input, destroys earlier slots, reads the building GUID from the UI manager's
 * arguments, and calls Show; OnDisable restores input. Show scales each queued item's build time
 * by the building's produce gain, chains the items one after another from the queue start time,
 * fills a slot for each valid entry, and pads the grid to six. TroopLookOnUIClose sends its click
 * to Close, which hides the panel through UIMgr.
 */
using UnityEngine;
using System.Collections.Generic;

public class TroopLookOnUI : MonoBehaviour
{
    public GameObject uiMakeTemplete;
    public GameObject uiMakePanel;

    /// <summary>
    /// Holds every slot that Show instantiates, so Clear can destroy them when the panel is next
    /// enabled.
    /// </summary>
    private List<GameObject> mMakeList = new List<GameObject>();

    private GUID mBuildGUID = new GUID();

    void OnEnable()
    {
        GameInputEx.HoldListener();

        Clear();

        mBuildGUID = UIMgr.GetInstence().GetUIArg<GUID>(PathConfig.TroopLookUI, 0);
        // A zero GUID asks UIMgr to hide the panel.
        if (mBuildGUID.Value == 0)
        {
            Close();
        }

        Show();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    public void Close()
    {
        UIMgr.GetInstence().HideUI(PathConfig.TroopLookUI);
    }

    void Show()
    {
        BuildingProduceArchive ProduceArchive = ProduceInterface.GetProduceArchive(mBuildGUID, false);
        BuildingArchive record = BuildInterface.GetBuildArchive(mBuildGUID);
        short buildGain = record.m_nBuildProduceGain;
        // Multiplier that shortens build time: a gain of 20 gives (100-20)/100 = 0.8.
        float pecent = ((100 - (float)buildGain) / 100);

        List<uint> totalTimeList = new List<uint>();

        for (int i = 0; i < ProduceArchive.mTroopData.mProduce.Count; i++)
        {
            MakeProduce produce = ProduceArchive.mTroopData.mProduce[i];
            uint nType = produce.mType;
            ChildShipField field = Table<ChildShipField>.GetField((int)TroopInterface.GetTabIDByTroopType(nType));
            // Per-unit time times the count; for example, 30 s × 0.8 = 24 s, and 5 units give 120
            // s. The cast to uint drops the fraction.
            float perMakeTime = field.mMakeNeedTime * 1 * pecent;
            float totalTime = perMakeTime * produce.mCount;
            totalTimeList.Add((uint)totalTime);
        }

        // Each slot's window starts where the previous one ended. With mTime 1000 and durations
        // 120 and 60, the windows are [1000,1120] and [1120,1180].
        uint beginTime = ProduceArchive.mTroopData.mTime;
        uint endTime = beginTime;

        int count = 0;
        for (int i = 0; i < ProduceArchive.mTroopData.mProduce.Count; i++)
        {
            MakeProduce produce = ProduceArchive.mTroopData.mProduce[i];
            int nindex = (int)produce.mType;
            // Skipped entries keep their index in totalTimeList so the indices still line up, but
            // they do not push beginTime forward. Casting a uint type above int.MaxValue gives a
            // negative number.
            if(nindex < 0)
            {
                continue;
            }
            if (produce.mCount <= 0)
            {
                continue;
            }

            GameObject templete = Instantiate(uiMakeTemplete) as GameObject;
            templete.transform.parent = uiMakePanel.transform;
            templete.transform.localPosition = new Vector3(0, 0, 0);
            templete.transform.localScale = new Vector3(1, 1, 1);
            TroopLookOnUITroopTemplete c = templete.GetComponent<TroopLookOnUITroopTemplete>();
            templete.SetActive(true);


            endTime = beginTime + totalTimeList[i];
            c.Show(produce, beginTime, endTime);
            beginTime = endTime;

            mMakeList.Add(templete);

            count++;
        }

        // Pads the grid to six slots; with more than six entries the count is negative and the
        // loop is skipped.
        int countTemp = 6 - count;
        for (int i = 0; i < countTemp; i++)
        {
            GameObject templete = Instantiate(uiMakeTemplete) as GameObject;
            templete.transform.parent = uiMakePanel.transform;
            templete.transform.localPosition = new Vector3(0, 0, 0);
            templete.transform.localScale = new Vector3(1, 1, 1);
            TroopLookOnUITroopTemplete c = templete.GetComponent<TroopLookOnUITroopTemplete>();
            templete.SetActive(true);

            c.ShowEmpty();

            mMakeList.Add(templete);
        }

        // Reflows every slot into three columns straight away.
        UITable table = uiMakePanel.GetComponent<UITable>();
        table.columns = 3;
        table.repositionNow = true;
        table.Reposition();

        // A PanelLoader is added only if the object does not have one yet.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
        }
    }

    void Clear()
    {
        foreach (GameObject o in mMakeList)
        {
            Destroy(o);
        }

        mMakeList.Clear();
    }
}

public class TroopLookOnUIClose : MonoBehaviour
{
    public TroopLookOnUI uiMain;

    void OnEnable()
    {

    }

    /// <summary>
    /// Click handler that closes the linked queue panel.
    /// </summary>
    void OnClick()
    {
        uiMain.Close();
    }
}
