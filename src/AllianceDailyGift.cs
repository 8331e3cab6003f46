/*
 * Shows the alliance daily gift panel with one claim button per member rank, enabling only the
 * button that matches the player's own rank while the gift is unclaimed. OnEnable subscribes to
 * the success and fail events and refreshes the amounts and buttons; OnDisable and OnDestroy both
 * unsubscribe. Every button routes to the same claim request, and either server reply simply
 * re-evaluates the buttons from player data.
 */
using UnityEngine;

public class AllianceDailyGift : MonoBehaviour
{
    public GameObject[] GetGiftBtns;
    public UISprite[] BtnSprites;
    public UILabel[] GiftNumLbs;

    public GameObject CloseBtn;

    public void Start()
    {
        foreach (var btn in GetGiftBtns)
        {
            UIEventListener.Get(btn).onClick = OnGetGiftBtn;
        }

        UIEventListener.Get(CloseBtn).onClick = OnCloseBtn;
    }

    void OnEnable()
    {
        RegEvents();

        UpdateAwardLabels();

        UpdateBtnStates();
    }

    void OnDisable()
    {
        UnRegEvents();
    }

    void OnDestroy()
    {
        UnRegEvents();
    }

    void RegEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnAllianceDailyGiftSucc,     OnAllianceDailyGiftSucc);
        EventMgr.RegisterEvent(EventEnum.OnAllianceDailyGiftFail,     OnAllianceDailyGiftFail);
    }

    void UnRegEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceDailyGiftSucc,     OnAllianceDailyGiftSucc);
        EventMgr.UnRegisterEvent(EventEnum.OnAllianceDailyGiftFail,     OnAllianceDailyGiftFail);
    }

    void OnAllianceDailyGiftSucc(EventArgEx arg)
    {
        UpdateBtnStates();
    }

    void OnAllianceDailyGiftFail(EventArgEx arg)
    {
        UpdateBtnStates();
    }

    void OnCloseBtn(GameObject go)
    {
        gameObject.SetActive(false);
    }

    void OnGetGiftBtn(GameObject go)
    {
        AllianceManager.TryGetDailyGift();
    }


    public void Show()
    {
        UpdateBtnStates();
    }

    public void UpdateBtnStates()
    {
        // A zero flag means today's gift has not been taken. All buttons start disabled and at
        // most one is re-enabled, so a claimed gift, no alliance or an unknown member leaves none
        // enabled.
        int giftTaken = Player.PlayerBase.GetPlayerMD(GameMD.MD_ALN_DAILY_GIFT);

        DisableAllBtns();

        if (giftTaken == 0 && Player.PlayerBase.muAllianceID > 0)
        {
            AllianceMemberBaseData memberLogic = AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);

            if(memberLogic != null)
            {
                byte allianceMemberType = memberLogic.GetMemberType();

                SetTargetBtnHighLight(allianceMemberType);
            }
        }
    }

    public void UpdateAwardLabels()
    {
        // The labels are reset to 0 first, so without an alliance or base data they read 0 rather
        // than stale values.
        ClearGiftLabels();

        if (Player.PlayerBase.muAllianceID > 0)
        {
            AllianceBaseData baseLogic = AllianceManager.GetAllianceBaseData(Player.PlayerBase.muAllianceID);

            if(baseLogic == null)
            {
                return;
            }

            // The amount per rank is the alliance level times a configured rate: index 0 uses the
            // leader rate, 1 the Leader_F rate and 2 the member rate. Example: level 3 with a rate
            // of 10 shows 30.
            GiftNumLbs[0].text = ""+ baseLogic.GetAllianceLevel() * GameConfigField.GetValue(GameConfigKeys.Alliance_DailyGift_Leader);
            GiftNumLbs[1].text = "" + baseLogic.GetAllianceLevel() * GameConfigField.GetValue(GameConfigKeys.Alliance_DailyGift_Leader_F);
            GiftNumLbs[2].text = "" + baseLogic.GetAllianceLevel() * GameConfigField.GetValue(GameConfigKeys.Alliance_DailyGift_Member);
        }
    }

    void ClearGiftLabels()
    {
        foreach (var lb in GiftNumLbs)
        {
            lb.text = "0";
        }
    }

    void SetTargetBtnHighLight(byte allianceMemberType)
    {
        // The member type indexes the button and sprite arrays directly; a type past the end
        // leaves every button disabled.
        if(allianceMemberType < 0 || allianceMemberType >= GetGiftBtns.Length)
        {
            return;
        }

        this.GetGiftBtns[allianceMemberType].collider.enabled = true;
        GameTool.SetImgGray(BtnSprites[allianceMemberType], false);
    }

    void DisableAllBtns()
    {
        foreach (var btn in GetGiftBtns)
        {
            btn.collider.enabled = false;
        }

        foreach (var sprite in BtnSprites)
        {
            GameTool.SetImgGray(sprite, true);
        }
    }

    void OnClick()
    {
        gameObject.SetActive(false);
    }
}
