/*
 * One day cell in the sign-in grid. Init draws the cell from the day's DailySignField row and
 * three player values: days signed this month, day number of the last sign-in, and the VIP bonus
 * flag. A click either shows a tooltip for the day's reward or, on the one claimable cell, checks
 * bag space and grants the reward. It then writes the updated sign-in values, messages the server
 * and asks SigninMain to refresh its flags and counter.
 */
using System;
using UnityEngine;

public class SigninSlot : MonoBehaviour
{
    public SigninMain MainUI;

    public GameObject BackGround;

    public GameObject CurDayBG;

    public UISprite Icon;

    public UILabel NumText;

    public GameObject mSuccObj;

    public UISprite mVipSp;

    public UILabel DayText;

    /// <summary>
    /// Zero-based day index in the month, also used as the DailySignField row id.
    /// </summary>
    private int mDayCount;

    public void Init(int nDay)
    {
        this.mDayCount = nDay;
        int signedDays = Player.PlayerBase.GetPlayerParam(GameMD.MD_SIGNIN_DAY);
        int lastSignDay = Player.PlayerBase.GetPlayerParam(GameMD.MD_SIGNIN_DATE);
        int dayCount = GameTool.GetDayCount(Player.GetCurServerTime());
        // Highlights the cell in play. If the player signed today it is the last signed cell,
        // signedDays-1; otherwise it is the next cell, signedDays. With signedDays 5, that is cell
        // 4 once signed today and cell 5 before.
        if (lastSignDay == dayCount && this.mDayCount == signedDays - 1)
        {
            this.CurDayBG.SetActive(true);
        }
        else if (this.mDayCount == signedDays && lastSignDay != dayCount)
        {
            this.CurDayBG.SetActive(true);
        }
        else
        {
            this.BackGround.SetActive(true);
        }
        int vipRewardPending = Player.PlayerBase.GetPlayerParam(GameMD.MD_VIP_REWARD);
        // Cells below signedDays get the check mark, except the last signed cell while the VIP
        // bonus is pending, because that cell can still be claimed.
        if (signedDays - 1 == nDay && vipRewardPending == 1)
        {
            this.mSuccObj.SetActive(false);
        }
        else if (signedDays > nDay)
        {
            this.mSuccObj.SetActive(true);
        }
        else
        {
            this.mSuccObj.SetActive(false);
        }
        DailySignField field = Table<DailySignField>.GetField(this.mDayCount);
        if (field.mVipLv > 0)
        {
            this.mVipSp.gameObject.SetActive(true);
            UIResHelper.SetSpriteImg(this.mVipSp, field.mVipAtlas, field.mVipImageName);
        }
        else
        {
            this.mVipSp.gameObject.SetActive(false);
        }
        UIResHelper.SetSpriteImg(this.Icon, field.mAtlasName, field.mImageName);
        this.NumText.text = field.mValue.ToString();
        this.DayText.text = string.Format(StrDicField.GetStr(STRDIC_TYPE.SigninDayCount), nDay + 1);
    }

    private void OnClick()
    {
        int dayCount = GameTool.GetDayCount(Player.GetCurServerTime());
        MDInfo signinDate = GameMD.MD_SIGNIN_DATE;
        int lastSignDay = Player.PlayerBase.GetPlayerParam(signinDate.mIndex, signinDate.mStart, signinDate.mLen);
        MDInfo signinDay = GameMD.MD_SIGNIN_DAY;
        int signedDays = Player.PlayerBase.GetPlayerParam(signinDay.mIndex, signinDay.mStart, signinDay.mLen);
        MDInfo vipReward = GameMD.MD_VIP_REWARD;
        int vipRewardPending = Player.PlayerBase.GetPlayerParam(vipReward);
        CostAndGetTipDataList costAndGetTipDataList = new CostAndGetTipDataList();
        costAndGetTipDataList.Clear();
        if (vipRewardPending == 1)
        {
            // With the VIP bonus pending, the count steps back one day so the claim targets the
            // cell already signed today. It is stepped forward again before saving, so 5 becomes 4
            // and then 5.
            signedDays--;
        }
        // With the bonus pending only that cell is accepted. Otherwise the player must not have
        // signed today and the cell must be the next day. Any other click shows a tooltip.
        if (vipRewardPending == 1)
        {
            if (this.mDayCount != signedDays)
            {
                this.ShowTips();
                return;
            }
        }
        else if (lastSignDay >= dayCount || this.mDayCount != signedDays)
        {
            if (vipRewardPending != 1)
            {
                this.ShowTips();
                return;
            }
        }
        DailySignField field = Table<DailySignField>.GetField(signedDays);
        if (field.mRewardType == 0)
        {
            uint moneyCount = (uint)field.mValue;
            // The reward doubles on a normal claim when the player's VIP level meets a nonzero
            // requirement; a VIP bonus claim pays the single amount. With value 100, requirement 3
            // and player VIP 4, a normal claim gives 200 and the bonus claim gives 100.
            if ((int)Player.GetVIPLevel() >= field.mVipLv && vipRewardPending != 1 && field.mVipLv > 0)
            {
                moneyCount *= 2u;
            }
            Player.PlayerBase.AddCurrency((CurrencyType)field.mType, moneyCount);
            costAndGetTipDataList.AddMoney((CurrencyType)field.mType, moneyCount);
            PublicReward.AddBegin();
            PublicReward.AddItem(TopUpAwardType.eMoney, field.mType, (int)moneyCount);
            PublicReward.AddEnd();
            PublicReward.SetText(StrDicField.GetStr(STRDIC_TYPE.SignRewardTip));
            PublicReward.Show();
        }
        else if (field.mRewardType == 1 || field.mRewardType == 3 || field.mRewardType == 4)
        {
            int nItemID = field.mType;
            int itemCount = field.mValue;
            if ((int)Player.GetVIPLevel() >= field.mVipLv && vipRewardPending != 1 && field.mVipLv > 0)
            {
                itemCount *= 2;
            }
            if (field.mRewardType == 1)
            {
                // Item types 1, 3 and 4 check space in packages 1, 2 and 3. A full bag returns
                // before any reward or sign-in state is written.
                if (ItemOperate.GetPackageSpace(1) <= 0)
                {
                    CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess, new object[0]);
                    return;
                }
            }
            else if (field.mRewardType == 3)
            {
                if (ItemOperate.GetPackageSpace(2) <= 0)
                {
                    CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess, new object[0]);
                    return;
                }
            }
            else if (field.mRewardType == 4 && ItemOperate.GetPackageSpace(3) <= 0)
            {
                CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess, new object[0]);
                return;
            }
            ItemOperate.AddNewItem((uint)nItemID, (uint)itemCount);
            costAndGetTipDataList.AddItem(nItemID, (uint)itemCount);
            ItemField itemField = Table<ItemField>.GetField(field.mType);
            CommonTip.PushMsg(STRDIC_TYPE.SignRewardTipForItem, new object[]
            {
                itemField.mItemName,
                itemCount
            });
        }
        else if (field.mRewardType == 2)
        {
            int nEquipID = field.mType;
            int equipCount = field.mValue;
            if ((int)Player.GetVIPLevel() >= field.mVipLv && vipRewardPending != 1 && field.mVipLv > 0)
            {
                equipCount *= 2;
            }
            // Equipment needs one free space per piece, because each piece is added separately.
            if (ItemOperate.GetPackageSpace(0) < equipCount)
            {
                CommonTip.PushMsg(STRDIC_TYPE.BagSpaceLess, new object[0]);
                return;
            }
            for (int i = 0; i < equipCount; i++)
            {
                ItemOperate.AddNewEquip((uint)nEquipID);
            }
            if (equipCount > 0)
            {
                costAndGetTipDataList.AddEquip(nEquipID, (uint)equipCount);
            }
            EquipField equipField = Table<EquipField>.GetField(field.mType);
            CommonTip.PushMsg(STRDIC_TYPE.SignRewardTipForItem, new object[]
            {
                equipField.mEquipName,
                equipCount
            });
        }
        // A row with any other reward type grants nothing, but the sign-in below is still
        // recorded.
        CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Signin, costAndGetTipDataList);
        signedDays++;
        // Stores today's day number, the new count and the month; SigninUI.Awake compares the
        // month to reset the count when a new month starts.
        Player.PlayerBase.SetPlayerParam(signinDate.mIndex, signinDate.mStart, signinDate.mLen, (uint)dayCount);
        Player.PlayerBase.SetPlayerParam(signinDay.mIndex, signinDay.mStart, signinDay.mLen, (uint)signedDays);
        DateTime dateTime = GameTool.ConvertTime(Player.GetCurServerTime(), Player.GetCurServerTimeZone());
        MDInfo signinMonth = GameMD.MD_SIGNIN_MONTH;
        Player.PlayerBase.SetPlayerParam(signinMonth.mIndex, signinMonth.mStart, signinMonth.mLen, (uint)dateTime.Month);
        CGDailySignin cMsg = new CGDailySignin();
        Player.SendMessage(cMsg, Player.GameSession);
        CRCOperator.SendMsg(GAME_LOGIC_ID.LOGIC_DAILYSIGN);
        if (vipRewardPending == 1)
        {
            // Clearing the bonus flag stops the same cell from being claimed again.
            Player.PlayerBase.SetPlayerParam(vipReward, 0u);
        }
        this.mSuccObj.SetActive(true);
        this.MainUI.FlushInfo();
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sany_Reward;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    private void ShowTips()
    {
        DailySignField field = Table<DailySignField>.GetField(this.mDayCount);
        if (field.mRewardType == 0)
        {
            ItemToolTip.ShowCurrencyTip(field.mType, field.mValue);
        }
        else if (field.mRewardType == 1 || field.mRewardType == 3 || field.mRewardType == 4)
        {
            ItemToolTip.ShowToolTip(field.mType);
        }
        else if (field.mRewardType == 2)
        {
            EquipToolTip.ShowToolTip(field.mType);
        }
    }
}
