/*
 * Fills one lottery history row: the date label comes from the record's time, and the reward line
 * is built from the reward's display name and count. The name is chosen by parameter type and ID,
 * and when no case matches the reward line stays empty.
 */
using UnityEngine;

public class EveryDayLottery_RecordUI : MonoBehaviour
{
    public UILabel mTipsLabel;
    public UILabel mTimeLable;

    public void Init(EvDayLotteryRewardLocalData rData)
    {
        mTimeLable.text = GameTool.GetDateString(rData.mTime);
        mTipsLabel.text = string.Empty;
        string names=string.Empty;
        // Type 0 is a currency picked by ID 0 to 3; type 1 looks up an item and type 2 an
        // equipment entry, each by the same ID.
        if (rData.mParamType == 0)
        {
            if (rData.mParamID == 0)
            {
                names = StrDicField.GetStr(STRDIC_TYPE.Token);
            }
            else if (rData.mParamID == 1)
            {
                names = StrDicField.GetStr(STRDIC_TYPE.Money);
            }
            else if (rData.mParamID == 2)
            {
                names = StrDicField.GetStr(STRDIC_TYPE.Ore);
            }
            else if (rData.mParamID == 3)
            {
                names = StrDicField.GetStr(STRDIC_TYPE.SenOre);
            }
        }
        else if (rData.mParamType == 1)
        {
            ItemField itemField = Table<ItemField>.GetField(rData.mParamID);
            names = itemField.mItemName;
        }
        else if (rData.mParamType == 2)
        {
            EquipField equipField = Table<EquipField>.GetField(rData.mParamID);
            names = equipField.mEquipName;
        }
        
        if (!string.IsNullOrEmpty(names))
        {
           mTipsLabel.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.EveryDayLotteryReward), names, rData.mParamCount);
        }

    }
}
