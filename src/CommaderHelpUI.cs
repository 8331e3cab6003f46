/*
 * Builds the commander list once, when the panel is first enabled. It adds one CommaderHelpChildUI
 * copy of the template for each base commander (mIsBaseCommander == 1), grouped by quality from 4
 * down to 0, and leaves the layout to the UITable. Later enables only scroll back to the top and
 * ask the table to reposition.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommaderHelpUI : MonoBehaviour 
{
    public Transform mTransform;
    public UIScrollBar mBar;
    public GameObject mChildUI;
    private List<GameObject> mListObj = new List<GameObject>();
    void OnEnable()
    {
        // A non-empty list means the entries were built on an earlier enable, so they are kept and
        // the table is not read again.
        if (mListObj.Count > 0)
        {
            mBar.scrollValue = 0;
            UITable iTable = mTransform.GetComponent<UITable>();
            iTable.repositionNow = true;            
            return;
        }
        Clear();
        ShowChileUI();
    }

    void OnDisable()
    {

    }

    void Clear()
    {
        foreach (GameObject iObj in mListObj)
        {
            Object.Destroy(iObj);
        }
        mListObj.Clear();
    }

    void ShowChileUI()
    {
        Dictionary<int, List<int>> mTypeCommanderDic = new Dictionary<int, List<int>>();
         foreach (var data in Table<CommanderField>.GetElemAt())
         {
             if (data.mIsBaseCommander == 1)
             {
                 if (mTypeCommanderDic.ContainsKey(data.mQuality))
                 {
                     mTypeCommanderDic[data.mQuality].Add(data.mID);
                 }
                 else
                 {
                     List<int> idList = new List<int>();
                     idList.Add(data.mID);
                     mTypeCommanderDic.Add(data.mQuality, idList);
                 }
             }             
         }
         // Qualities are visited from 4 down to 0, so a quality outside that range is grouped but
         // never shown. Within one quality, entries keep the table's iteration order.
         for (int i = 4; i >= 0; i--)
        {
            if (mTypeCommanderDic.ContainsKey(i) == false)
            {
                continue;
            }
            foreach (int id in mTypeCommanderDic[i])
            {
                GameObject iObj = Instantiate(mChildUI) as GameObject;
                Transform iTransform = iObj.transform;
                iTransform.parent = mTransform;
                iTransform.localPosition = Vector3.zero;
                iTransform.localScale = new Vector3(1, 1, 1);
                iObj.SetActive(true);
                iObj.GetComponent<CommaderHelpChildUI>().Init(Table<CommanderField>.GetField(id));
                mListObj.Add(iObj);
            }
        }
        mBar.scrollValue = 0;
        UITable iTable = mTransform.GetComponent<UITable>();
        iTable.repositionNow = true;
        // The first build marks the StrongerMainUI load as not succeeded. The added PanelLoader's
        // onCallback then sets it back to true through LoadCallBack. The null check keeps this to
        // one PanelLoader per object.
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
            gameObject.GetComponent<PanelLoader>().onCallback = LoadCallBack;
            //临时隐藏
            UIMgr.GetInstence().GetUIObject(PathConfig.StrongerUIPath).GetComponent<StrongerMainUI>().SetLoadSucc(false);
        }
    }
    void LoadCallBack()
    {
        UIMgr.GetInstence().GetUIObject(PathConfig.StrongerUIPath).GetComponent<StrongerMainUI>().SetLoadSucc(true);
    }
}
