/*
 * Shows one level-up reward row: its award slots, a description and a claim button whose state
 * follows player level and LvUpAwardMgr. The award id doubles as the required level. SetInfo fills
 * the row and wires the button. A click re-checks bag space and eligibility before
 * LvUpAwardMgr.ProcLvUpAward grants it.
 */
using UnityEngine;

public class LvUpAwardBar : MonoBehaviour {
    public CommonAwardItemInfo[] awardSlots;
    public UILabel awardInfoText;
    public GameObject awardDone;
    public GameObject reqAwardBtn;

    public int lvUpAwardID;

    public void SetInfo(int awardID)
    {
        lvUpAwardID = awardID;

        LvUpAwardField field = Table<LvUpAwardField>.GetField(lvUpAwardID);

        // slotIdx advances for every non-null entry, even one of an unhandled type, so awardSlots
        // must hold at least that many slots.
        int slotIdx = 0;
        foreach(LvUpAwardInfo info in field.m_Award)
        {
            if (info == null)
                continue;

            if (info.m_uType == (uint)LvUpAwardInfo.AwardType.AWARD_MONEY)
            {  // 货币
                awardSlots[slotIdx].SetAwardMoney((int)info.m_uItemType, (int)info.m_uItemCount);
            }
            else if (info.m_uType == (uint)LvUpAwardInfo.AwardType.AWARD_ITEM
                || info.m_uType == (uint)LvUpAwardInfo.AwardType.AWARD_MATERIAL
                || info.m_uType == (uint)LvUpAwardInfo.AwardType.AWARD_GEM)
            {  // 道具部分
                awardSlots[slotIdx].SetAwardItem((int)info.m_uItemType, (int)info.m_uItemCount);
            }
            else if (info.m_uType == (uint)LvUpAwardInfo.AwardType.AWARD_EQUIP)
            {  // 装备部分
                awardSlots[slotIdx].SetAwardEquip((int)info.m_uItemType, (int)info.m_uItemCount);
            }

            ++slotIdx;
        }

		awardInfoText.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.LvUpAward_Desc), awardID.ToString());
        UpdateBtn();

        UIEventListener.Get(reqAwardBtn).onClick = OnReqBtnClick;
    }

    public void UpdateBtn()
    {
        // Example: at level 9 with id 10 the button shows grayed. From level 10 it is active while
        // CheckAward allows, then replaced by the done mark.
        bool bLvNotEnough = Player.PlayerBase.muLevel < lvUpAwardID;
        bool bCanGetAward = LvUpAwardMgr.Instance.CheckAward(lvUpAwardID);

        if (bLvNotEnough)
        {
            awardDone.SetActive(false);
            reqAwardBtn.SetActive(true);

            UIImageButton imgBtn = reqAwardBtn.GetComponent<UIImageButton>();
            GameTool.SetImgGray(imgBtn.target, true);
        }
        else if (bCanGetAward)
        {
            awardDone.SetActive(false);
            reqAwardBtn.SetActive(true);

            UIImageButton imgBtn = reqAwardBtn.GetComponent<UIImageButton>();
            GameTool.SetImgGray(imgBtn.target, false);
        }
        else
        {   // 领过了
            awardDone.SetActive(true);
            reqAwardBtn.SetActive(false);
        }
    }

    void OnReqBtnClick(GameObject go)
    {
        // Bag space is checked before eligibility, so a full bag blocks even a claim that
        // CheckAward would allow.
        if(LvUpAwardMgr.Instance.CheckBagFull(lvUpAwardID))
        {
            string bagFullTips = StrDicField.GetStr(STRDIC_TYPE.BagFull); 
            CommonTip.PushMsg(bagFullTips);

            return;
        }

        bool bCanGetAward = LvUpAwardMgr.Instance.CheckAward(lvUpAwardID);
        if(bCanGetAward)
        {
            LvUpAwardMgr.Instance.ProcLvUpAward(lvUpAwardID);
            // Refreshing right after the grant switches the row to its done state once CheckAward
            // refuses.
            UpdateBtn();
            PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sany_Reward;
            PlayNormalSound.sui_AudioSource.audio.Play();
        }
        else
        {
			string tips = string.Format(StrDicField.GetStr(STRDIC_TYPE.LvUpAward_LvNotEnough), lvUpAwardID.ToString());
            CommonTip.PushMsg(tips);
        }
    }
}
