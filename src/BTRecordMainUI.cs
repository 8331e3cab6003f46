/*
 * Shows the battle-record window. Start first builds ten row objects from a template. It then
 * reads which list to show from the UI argument (0 arena, otherwise mining) and sends the server a
 * request carrying the CRC of each local record under its index. Flush activates a row for each
 * non-empty record and lays out the table and the drag panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class BTRecordMainUI : MonoBehaviour
{
    public GameObject ExitBtn = null;
    public GameObject RecordTemplate = null;
    public GameObject ParentObj = null;
    public UIScrollBar scrollbar = null;
    public int ShowType = 0;
    
    List<GameObject> mObjList = new List<GameObject>();
    
    void Start()
    {
        UIEventListener.Get(ExitBtn).onClick = OnClickExitBtn;

        CreateObjList();

        // This is read after the rows exist, and it decides both the request type and which list
        // Flush shows.
        ShowType = UIMgr.GetInstence().GetUIArg<int>(PathConfig.BattleRecordUI, 0);
        if (ShowType == 0)
        {
            // 请求演武录像
            CGReqBtRecord msg = new CGReqBtRecord();
            msg.OpType = 0;
            for (int i = 0; i < BattleRecordOperator.BtArenaRecord.Count; i++)
            {
                // Each local record's CRC is registered in the request under that record's mIndex.
                msg.SetCrc(BattleRecordOperator.BtArenaRecord[i].mIndex, BattleRecordOperator.BtArenaRecord[i].GetCrc());
            }
            Player.SendMessage(msg);
        }
        else
        {
            // 请求矿战录像
            CGReqBtRecord msg = new CGReqBtRecord();
            msg.OpType = 1;
            for (int i = 0; i < BattleRecordOperator.BtMiningRecord.Count; i++)
            {
                msg.SetCrc(BattleRecordOperator.BtMiningRecord[i].mIndex, BattleRecordOperator.BtMiningRecord[i].GetCrc());
            }
            Player.SendMessage(msg);
        }        
    }

    void CreateObjList()
    {
        mObjList.Clear();
        // Ten rows are made up front, and Flush indexes them by list position, so a record list
        // must hold at most ten entries.
        for (int i = 0; i < 10; i++)
        {
            GameObject obj = NGUITools.AddChild(ParentObj, RecordTemplate);
            mObjList.Add(obj);
        }
    }

    public void Flush()
    {
        UITable table = ParentObj.GetComponent<UITable>();
        table.repositionNow = true;
        if (ShowType == 0)
        {
            for (int i = 0; i < BattleRecordOperator.BtArenaRecord.Count; i++)
            {
                // Records whose time is not positive are skipped. Each row receives its list
                // position, not the record's mIndex.
                if (BattleRecordOperator.BtArenaRecord[i].mTime <= 0)
                {
                    continue;
                }
                mObjList[i].SetActive(true);
                mObjList[i].GetComponent<BTRecordDetail>().InitData(i, ShowType);
            }
        }
        else
        {
            for (int i = 0; i < BattleRecordOperator.BtMiningRecord.Count; i++)
            {
                if (BattleRecordOperator.BtMiningRecord[i].mTime <= 0)
                {
                    continue;
                }
                mObjList[i].SetActive(true);
                mObjList[i].GetComponent<BTRecordDetail>().InitData(i, ShowType);
            }
        }        
        table.Reposition();
        ParentObj.GetComponent<UIDraggablePanel>().ResetPosition();
        // A bar size below 1 means the content is taller than the view, so vertical dragging is
        // enabled (scale.y 1); otherwise it is locked (0).
        if (scrollbar.barSize < 1.0F)
        {
            ParentObj.GetComponent<UIDraggablePanel>().scale.y = 1;
        }
        else
        {
            ParentObj.GetComponent<UIDraggablePanel>().scale.y = 0;
        }
    }

    void OnClickExitBtn(GameObject go)
    {
        UIMgr.GetInstence().HideUI(PathConfig.BattleRecordUI);
    }
}
