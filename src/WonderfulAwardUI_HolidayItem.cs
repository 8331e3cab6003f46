/*
 * One holiday activity row with a numbered title, the activity's reward icons and a claim button.
 * SetInfo must run before Start, which wires the button and fills both the static part (title,
 * rewards) and the dynamic part (open and claimed state). A click requests the award through
 * ActivityMgr and refreshes only the dynamic part.
 */
using UnityEngine;

public class WonderfulAwardUI_HolidayItem : MonoBehaviour
{
    public UILabel labelTitle;
    public GameObject[] objAward;
    public UIImageButton imgbtn;
    public GameObject objGetAwardFlag;

    int miActivityID = -1;
    int miIdx = -1;

    public void SetInfo(int aiActivityID, int aiIdx)
    {
        miActivityID = aiActivityID;
        miIdx = aiIdx;
    }

    void  Start () 
    {
        UIEventListener.Get(imgbtn.gameObject).onClick += OnClk;
        RefreshDynInfo();
        RefreshStaticInfo();
    }

    void RefreshDynInfo()
    {
        // 按钮状态
        bool isOpen = ActivityMgr.IsInOpenTime(miActivityID, Player.GetCurServerTime());
        // The button is usable and colored only while ActivityMgr reports the activity within its
        // open time.
        imgbtn.Enable(isOpen);
        GameTool.SetImgGray(imgbtn.target, !isOpen);
        // 领取状态
        ActivityOpenField aof = Table<ActivityOpenField>.GetField(miActivityID);
        bool isGetedAward = true;

        int time = Player.PlayerBase.GetPlayerMD(aof.mMD);

        int curTime = ActivityMgr.CalcCurTime(Player.GetCurServerTime());
        // A stored value counts as a claim only when it is positive and no more than 24*60*7 =
        // 10080 units behind ActivityMgr.CalcCurTime; an older or zero value leaves the button
        // available.
        if (Player.PlayerBase.GetPlayerMD(aof.mMD) > 0)
        {
            if (curTime - time <= 24 * 60 * 7)           // 定义在一周内领取有效,超过一周无效
            {
                isGetedAward = true;
            }
            else
            {
                isGetedAward = false;
            }
        }
        else
        {
            isGetedAward = false;
        }
        objGetAwardFlag.SetActive(isGetedAward);
        // A claimed row disables and hides the button and shows the claimed flag.
        if( isGetedAward )
            imgbtn.Enable(false);
        imgbtn.gameObject.SetActive(!isGetedAward);
    }

    void RefreshStaticInfo()
    {
        // title
        string strNum = GetNum();
        // labelTitle.text is a format string filled once with the row number.
        labelTitle.text = string.Format(labelTitle.text, strNum);

        // award
        ActivityOpenField aof = Table<ActivityOpenField>.GetField(miActivityID);
        // Rewards fill objAward slots in order: currencies with a positive count, then items with
        // a positive count, then each equipment type above 0 with count 1. objAward needs a slot
        // for each shown reward, and unused slots are left as they are.
        int showAwardIdx = 0; 

        for (int i = 0; i < aof.mCurrencyTypes.Length; ++i)
        {
            if (aof.mCurrencyNums[i] > 0)
            {
                objAward[showAwardIdx].GetComponent<CommonAwardItemInfo>().SetShowSpecChar(false);
                objAward[showAwardIdx++].GetComponent<CommonAwardItemInfo>().SetAwardMoney(aof.mCurrencyTypes[i], aof.mCurrencyNums[i]);
            }
        }

        for (int i = 0; i < aof.mItemTypes.Length; ++i)
        {
            if (aof.mItemNums[i] > 0)
            {
                objAward[showAwardIdx].GetComponent<CommonAwardItemInfo>().SetShowSpecChar(false);
                objAward[showAwardIdx++].GetComponent<CommonAwardItemInfo>().SetAwardItem(aof.mItemTypes[i], aof.mItemNums[i]);
            }
        }

        for (int i = 0; i < aof.mEquipTypes.Length; ++i)
        {
            if (aof.mEquipTypes[i] > 0)
            {
                objAward[showAwardIdx].GetComponent<CommonAwardItemInfo>().SetShowSpecChar(false);
                objAward[showAwardIdx++].GetComponent<CommonAwardItemInfo>().SetAwardEquip(aof.mEquipTypes[i], 1);
            }
        }
        
        UIResHelper.LoadSpriteRes(PathConfig.WonderfulAwardUI);
    }

    string GetNum()
    {
        // miIdx 0 to 10 maps to NUM_0..NUM_10; any other value, including the initial -1, keeps
        // NUM_0.
        STRDIC_TYPE eType = STRDIC_TYPE.NUM_0;
        switch (miIdx)
        {
            case 0:
                eType = STRDIC_TYPE.NUM_0;
                break;
            case 1:
                eType = STRDIC_TYPE.NUM_1;
                break;
             case 2:
                eType =STRDIC_TYPE.NUM_2;
                break;
             case 3:
                 eType = STRDIC_TYPE.NUM_3;
                break;
             case 4:
                 eType = STRDIC_TYPE.NUM_4;
                break;
             case 5:
                 eType = STRDIC_TYPE.NUM_5;
                break;
             case 6:
                 eType = STRDIC_TYPE.NUM_6;
                break;
             case 7:
                 eType = STRDIC_TYPE.NUM_7;
                break;
             case 8:
                 eType = STRDIC_TYPE.NUM_8;
                break;
             case 9:
                 eType = STRDIC_TYPE.NUM_9;
                break;
             case 10:
                 eType = STRDIC_TYPE.NUM_10;
                break;
        }

        return StrDicField.GetStr(eType);
    }

    void OnClk(GameObject obj)
    {
        ActivityMgr.GetActivityAward(miActivityID);
        RefreshDynInfo();
    }
}
