/*
 * One row of the new-server sign-in award list. SetInfo gives the row a 1-based day index. In
 * Start, RefreshDynInfo shows the claim state from NewServerAwardLogic, which works with 0-based
 * indices (hence miIdx - 1), and RefreshStaticInfo fills the title and the award slots from table
 * row miIdx. A click claims through the logic singleton, refreshes this row and asks SigninMain to
 * update its flag.
 */
using UnityEngine;

public class NewServerAwardItem : MonoBehaviour
{
    public UILabel labelTitle;
    public GameObject[] objAward;
    public UIImageButton imgbtn;
    public GameObject objGetAwardFlag;
    private int miIdx = -1;//1、2、3……

    /// <summary>
    /// Must run before Start, which reads miIdx; NewServerAwardUI calls it right after cloning the
    /// row.
    /// </summary>
    public void SetInfo(int aiIdx)
    {
        miIdx = aiIdx;
    }

    void Start()
    {
        UIEventListener.Get(imgbtn.gameObject).onClick += OnClk;
        RefreshDynInfo();
        RefreshStaticInfo();
    }

    private void RefreshDynInfo()
    {
        NewServerAwardLogic.AwardState eState = Singleton<NewServerAwardLogic>.Instance().GetAwardState(miIdx - 1);
        // The button is clickable only in eCanGet, and eNotOpen also greys the image. Once the
        // award is claimed, the button is hidden and the claimed flag is shown instead.
        imgbtn.Enable(eState == NewServerAwardLogic.AwardState.eCanGet);
        GameTool.SetImgGray(imgbtn.target, eState == NewServerAwardLogic.AwardState.eNotOpen);
        bool bGeted = eState == NewServerAwardLogic.AwardState.eGeted;
        objGetAwardFlag.SetActive(bGeted);
        if (bGeted)
        {
            imgbtn.Enable(false);
        }
        imgbtn.gameObject.SetActive(!bGeted);
    }

    private void RefreshStaticInfo()
    {
        string strNum = GetNum();
        labelTitle.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.Sign_Day), strNum);

        NewServerAwardField field = Table<NewServerAwardField>.GetField(miIdx);
        int nIdx = 0;
        // Slots fill in the order money, items, equipment, skipping entries with a zero count (for
        // equipment, a zero id), so nIdx counts the filled slots. objAward needs at least as many
        // entries as the row has non-zero awards. Each equipment entry shows a count of 1.
        for (int i = 0; i < field.mAwardMoneyTypes.Length; ++i)
        {
            if (field.mAwardMoneyNums[i] > 0)
            {
                objAward[nIdx].GetComponent<CommonAwardItemInfo>().SetShowSpecChar(false);
                objAward[nIdx++].GetComponent<CommonAwardItemInfo>().SetAwardMoney(field.mAwardMoneyTypes[i], field.mAwardMoneyNums[i]);
            }
        }
        for (int i = 0; i < field.mAwardItemTypes.Length; ++i)
        {
            if (field.mAwardItemNums[i] > 0)
            {
                objAward[nIdx].GetComponent<CommonAwardItemInfo>().SetShowSpecChar(false);
                objAward[nIdx++].GetComponent<CommonAwardItemInfo>().SetAwardItem(field.mAwardItemTypes[i], field.mAwardItemNums[i]);
            }
        }
        for (int i = 0; i < field.mAwardEquipTypes.Length; ++i)
        {
            if (field.mAwardEquipTypes[i] > 0)
            {
                objAward[nIdx].GetComponent<CommonAwardItemInfo>().SetShowSpecChar(false);
                objAward[nIdx++].GetComponent<CommonAwardItemInfo>().SetAwardEquip(field.mAwardEquipTypes[i], 1);
            }
        }
    }

    private string GetNum()
    {
        STRDIC_TYPE eType = STRDIC_TYPE.NUM_0;
        // Maps 0 to 10 to its number string, and any other index keeps NUM_0. Example: miIdx 3
        // gives NUM_3, which is formatted into the Sign_Day text.
        switch(miIdx)
        {
            case 0:
                eType = STRDIC_TYPE.NUM_0;
                break;
            case 1:
                eType = STRDIC_TYPE.NUM_1;
                break;
            case 2:
                eType = STRDIC_TYPE.NUM_2;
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

    private void OnClk(GameObject obj)
    {
        // GetAward may refuse, for an award already claimed or a full bag; RefreshDynInfo reads
        // whatever state results.
        Singleton<NewServerAwardLogic>.Instance().GetAward(miIdx - 1);
        RefreshDynInfo();
        GameObject parentObj = UIMgr.GetInstence().GetUIObject(PathConfig.SigninUIPath);
        parentObj.GetComponent<SigninMain>().RefreshFlag();
    }
}
