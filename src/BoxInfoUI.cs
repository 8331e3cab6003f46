/*
 * Collects the distinct item ids from every FlyBuildField row whose mType is 2, folding ids inside
 * a configured money range into one money id. It then clones objTemplate under objFather once per
 * id, fills each clone with CommonAwardItemInfo, and asks the parent UITable to re-lay them out.
 * Clicking objBg hides the BoxInfo panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxInfoUI : MonoBehaviour
{    
    /// <summary>
    /// Keys are the ids to show, and each value is 1, which is passed to SetAwardItem as the count.
    /// </summary>
    public Dictionary<int, int> mList = new Dictionary<int, int>();
    public GameObject objBg;
    public GameObject objFather;
    public GameObject objTemplate;

    void Start()
    {
        int nStart = (int)GameConfigField.GetValue(GameConfigKeys.BoxInfo_Money_Start);
        int nEnd   = (int)GameConfigField.GetValue(GameConfigKeys.BoxInfo_Money_End);
        int nMoney = (int)GameConfigField.GetValue(GameConfigKeys.BoxInfo_Money_MapID);

        foreach(FlyBuildField item in Table<FlyBuildField>.GetElemAt())
        {
            if (item.mType != 2)
                continue;

            foreach(int id in item.mItemList)
            {
                int meoyID = id;
                // The range is inclusive at both ends. With a range of 10 to 20, ids 12 and 15
                // both become nMoney and are listed once.
                if (meoyID >= nStart && meoyID <= nEnd)
                {
                    meoyID = nMoney;
                }

                if (mList.ContainsKey(meoyID))
                    continue;
                mList.Add(meoyID, 1);
            }
        }
        
        foreach (KeyValuePair<int, int> pair in mList)
        {
            GameObject obj = NGUITools.AddChild(objFather, objTemplate);
            obj.transform.localPosition = objTemplate.transform.localPosition;
            CommonAwardItemInfo awardInfo = obj.GetComponent<CommonAwardItemInfo>();
            awardInfo.SetAwardItem(pair.Key, pair.Value);
        }

        objFather.GetComponent<UITable>().repositionNow = true;
        UIResHelper.LoadSpriteRes(gameObject);
        UIEventListener.Get(objBg).onClick += OnClkExit;
    }

    void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.BoxInfo);
    }

}
