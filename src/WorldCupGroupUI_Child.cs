/*
 * One row of the group list. Init fills the row from an opponent message and chooses which
 * controls to show, and its buttons open the dispose screen for that opponent's GUID. The
 * challenge button first checks that the activity is running. If no bought battles remain, it asks
 * the player to confirm a purchase, and the confirm handler sends the buy request. The dispose
 * screen then opens only when the success event comes back carrying the same GUID.
 */
using UnityEngine;

public class WorldCupGroupUI_Child : MonoBehaviour
{
    public UILabel mNameLabel;
    public UILabel mBattleLabel;
    public UISprite mSprite;
    public UISprite mWinSprite;
    public UISprite mLoseSprite;
    public GameObject mAttObj;
    public GameObject mChallengeObj;

    /// <summary>
    /// Set by Init. It filters the shared buy-success event so that only the row that made the
    /// purchase reacts.
    /// </summary>
    public uint mGUID;

    private void OnEnable()
    {
        // Plain assignment replaces any earlier handler, so repeated enables keep exactly one
        // click callback per button.
        UIEventListener.Get(mAttObj).onClick = OnAttClick;
        UIEventListener.Get(mChallengeObj).onClick = OnChallenge;
        EventMgr.RegisterEvent(EventEnum.OnBuyWorldCupBatCountSucc, OnBuyWorldCupBatCountSucc);
    }

    private void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBuyWorldCupBatCountSucc, OnBuyWorldCupBatCountSucc);
    }

    void OnBuyWorldCupBatCountSucc(EventArgEx arg)
    {
        if (arg.Get<uint>(0) != mGUID)
        {
            return;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.WorldCupDisposeUI, WorldCupDisposeUI.ShowType.ePvp, WordlCupGameState.WORLDCUP_PRIMARY, 0, mGUID);
    }

    void OnAttClick(GameObject obj)
    {
        if (CheckTime() == false)
        {
            return;
        }

        UIMgr.GetInstence().ShowUI(PathConfig.WorldCupDisposeUI, WorldCupDisposeUI.ShowType.ePvp, WordlCupGameState.WORLDCUP_PRIMARY, 0, mGUID);
    }

    void OnChallenge(GameObject obj)
    {
        if (CheckTime() == false)
        {
            return;
        }

        if (PvpWorldCupManager.Data.m_uBuyBatCount <= 0)
        {
            // Price shown in the prompt: base price plus (purchases so far / step) * rate, using
            // integer division. For example, base 50, 5 purchases, step 2 and rate 10 give 50 + 2
            // * 10 = 70. The step config value must be nonzero, because uint division by zero
            // throws.
            uint uCount = GameConfigField.GetValue(GameConfigKeys.WorldCupBuyBatCount) + 
                PvpWorldCupManager.Data.m_uBuyCount / GameConfigField.GetValue(GameConfigKeys.WorldCupBuyCount) * 
                GameConfigField.GetValue(GameConfigKeys.WorldCupBuyCountRate);

            string str = string.Format(StrDicField.GetStr(STRDIC_TYPE.WorldCupBuyBatCount), uCount);
            AgainToVerify.ShowVerifyInfo(str, BuyBatCount, SettingMgr.PlayFlag.Play_None);
            return;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.WorldCupDisposeUI, WorldCupDisposeUI.ShowType.ePvp, WordlCupGameState.WORLDCUP_PRIMARY, 0, mGUID);
        
    }

    void BuyBatCount(GameObject obj)
    {
        uint uRet = GameConfigField.GetValue(GameConfigKeys.WorldCupBuyBatCount);

        // The token balance is compared against the WorldCupBuyBatCount value. The verify dialog
        // closes on both branches.
        if (Player.PlayerBase.GetCurrencyCount(CurrencyType.TOKEN) < uRet)
        {
            UIMgr.GetInstence().HideUI(PathConfig.WorldCupRentUI);
            UIMgr.GetInstence().ShowUI(PathConfig.MoneyShop);
        }
        else
        {
            PvpWorldCupMsg.SendBuyBatCount(mGUID);
        }

        AgainToVerify.CloseVerifyUI();
    }

    /// <summary>
    /// Returns true only while PvpWorldCupManager reports the activity running and activity 14 is
    /// open. Each failing case pushes its own tip.
    /// </summary>
    bool CheckTime()
    {
        if (PvpWorldCupManager.GetActivityTime())
        {
            if (!ActivityOpenLogic.IsOpen(14))
            {
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupBatGroupEnd).mStrContent);

            }
            else
            {
                return true;
            }
        }
        else
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotOpen).mStrContent);
           
        }
        return false;
    }
    
    
    public void Init(PvpWorldCupEnemyDataMsg rData)
    {
        mGUID = rData.m_uPlayerGUID;
        mWinSprite.gameObject.SetActive(false);
        mLoseSprite.gameObject.SetActive(false);
        mAttObj.SetActive(false);
        mChallengeObj.SetActive(false);
        // Flag 1 shows the win sprite, flag 2 the challenge button, and any other value the attack
        // button; the lose sprite stays hidden in every case.
        if (rData.m_uBatFlag == 1)
        {
            mWinSprite.gameObject.SetActive(true);
        }
        else if (rData.m_uBatFlag == 2)
        {
            mChallengeObj.SetActive(true);
        }
        else
        {
            mAttObj.SetActive(true);
        }
        mNameLabel.text = rData.m_szName.ToString();
        mBattleLabel.text = rData.m_uBattleEff.ToString();

        // The portrait comes from the commander table row for the opponent's troop commander type.
        // It is loaded through a SpriteLoader added to the sprite's object.
        CommanderField rInfo = Table<CommanderField>.GetField(rData.m_PvpBattleData.mBodys.mTroopAttData.mCommander.muCommanderType);
        mSprite.gameObject.AddComponent<SpriteLoader>();
        mSprite.gameObject.GetComponent<SpriteLoader>().atlasPath = rInfo.mBigHeadAltas;
        mSprite.gameObject.GetComponent<SpriteLoader>().spriteName = rInfo.mBigHeadImageName;
    }
}
