/*
 * Draws one bracket cell of a cross-server tournament tree for one round and one group. InitUI
 * clears the cell, stores the GUID-to-group map, the sprite names, both player GUIDs, the state,
 * the group and the champion GUID. WORLDCUP_16 then gets the name layout in GamePrimary; every
 * other state gets the group-number sprite layout in Game16. A player whose m_uBatFlag is 1 is the
 * winner: ShowLine lights one of two bracket lines, and if that player is the champion,
 * ShowChampionLine swaps it for a champion line. While no winner exists, the battle button appears
 * only if the local player is one of the pair and the activity's current state equals mState;
 * OnBattle then sends the opponent's GUID. The CalculateShow overloads draw only group-number
 * sprites.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WorldCupFnalsGroupUI : MonoBehaviour {
    /// <summary>
    /// 16进8的 ui
    /// </summary>
    public UILabel mNamaLabel;
    public UILabel mNameExLabel;
    public UISprite mWinSprite;
    public UISprite mWinExSprite;
    public GameObject mVideoBtn;
    public GameObject mBatBtn;

	public UISprite mSpriteNum1;
	public UISprite mSpriteNum2;
	public GameObject mLine1;
	public GameObject mLine2;
	public GameObject mChampionLine1;
    public GameObject mChampionLine2;
	public UILabel mWinName;
	public UISprite mWiner;
	

    /// <summary>
    /// Zero means no player on that side; OnBattle and OnVideo both depend on these two GUIDs.
    /// </summary>
    public uint mGUID = 0;
    public uint mTargetGUID = 0;

    public WordlCupGameState mState = WordlCupGameState.WORLDCUP_UNKNOWN;
	public int mnGroup = 0;
	
	/// <summary>
	/// Indexed by group number minus one, since group numbers start at 1.
	/// </summary>
	private List<string> mSpriteName = new List<string>();
	/// <summary>
	/// Maps a player GUID to that player's 1-based group number; players missing from it get no
	/// sprite in Game16.
	/// </summary>
	private Dictionary<uint, int> mGropuMap = new Dictionary<uint, int>();

    private uint mChampionGUID = 0;

    public void InitUI(PvpWorldCupEnemyDataMsg rData, PvpWorldCupEnemyDataMsg rTarget, WordlCupGameState state, int nGroup, List<string> mSpName, Dictionary<uint, int> mMap, uint uChampGUID)
    {
        // Clear runs first because it resets mChampionGUID and hides every widget; the values
        // below are set after it so they survive.
        Clear();
		mGropuMap = mMap;
		mSpriteName = mSpName;
        mGUID = rData.m_uPlayerGUID;
        mTargetGUID = rTarget.m_uPlayerGUID; 
        mState = state;
        mnGroup = nGroup;

        mChampionGUID = uChampGUID;

        // Only WORLDCUP_16 shows player names; all other states show group-number sprites.
        if (state == WordlCupGameState.WORLDCUP_16)
        {
            GamePrimary(rData, rTarget);
        }
		else
		{
			Game16(rData, rTarget);
		}
	}

    /// <summary>
  /// 海选赛
  /// </summary>
  /// <param name="rData"></param>
  /// <param name="rTarget"></param>
    private void GamePrimary(PvpWorldCupEnemyDataMsg rData, PvpWorldCupEnemyDataMsg rTarget)
    {
        // A GUID of 0 leaves the label hidden by Clear; the local player's name is prefixed with
        // GameTool's green text.
        if (rData.m_uPlayerGUID > 0)
        {
            mNamaLabel.gameObject.SetActive(true);
            if (rData.m_uPlayerGUID == Player.PlayerBase.muGUID)
            {
                mNamaLabel.text = GameTool.GetGreenText() + rData.m_szName;
            }
            else
            {
                mNamaLabel.text = rData.m_szName;
            }
        }
        if (rTarget.m_uPlayerGUID > 0)
        {
            mNameExLabel.gameObject.SetActive(true);
            if (rTarget.m_uPlayerGUID == Player.PlayerBase.muGUID)
            {
                mNameExLabel.text = GameTool.GetGreenText() + rTarget.m_szName;
            }
            else
            {
                mNameExLabel.text = rTarget.m_szName;
            }
        }

        bool bBatButton = true;
        // rData's flag is tested first, so if both players are flagged only rData counts as the
        // winner. In WORLDCUP_16, ShowLine(0) lights mLine1 and ShowLine(1) lights mLine2.
        if (rData.m_uBatFlag == 1)
        {
            bBatButton = false;
            ShowLine(0);
            if (mChampionGUID == rData.m_uPlayerGUID && mChampionGUID != 0)
            {
                ShowChampionLine();
            }
        }
        else if (rTarget.m_uBatFlag == 1)
        {
            bBatButton = false;
            ShowLine(1);
            if (mChampionGUID == rTarget.m_uPlayerGUID && mChampionGUID != 0)
            {
                ShowChampionLine();
            }
        }
        if (bBatButton)
        {
            if (mGUID != 0 && mTargetGUID != 0)//选手存在
            {
                if (mGUID == Player.PlayerBase.muGUID
              || mTargetGUID == Player.PlayerBase.muGUID)//上面的人是我
                {
                    // If the activity is in a different state the button stays hidden.
                    if (PvpWorldCupManager.GetGameStateByActivity() != mState)
                        return;

                    mBatBtn.SetActive(true);
                    // The listener is removed before it is added again, so a rebuild that reaches
                    // here keeps a single handler.
                    UIEventListener.Get(mBatBtn).onClick -= OnBattle;
                    UIEventListener.Get(mBatBtn).onClick += OnBattle;
                }
            }
        }
        else//状态不对
        {
        }
    }

	/// <summary>
	/// 跨服冠军赛
	/// </summary>
	/// <param name="rData"></param>
	/// <param name="rTarget"></param>
    private void Game16(PvpWorldCupEnemyDataMsg rData, PvpWorldCupEnemyDataMsg rTarget)
	{
		bool bBatButton = true;

		if ( mGropuMap.ContainsKey(rData.m_uPlayerGUID) )
		{
			// nShow is 1-based, so the sprite name and the ShowLine index both use nShow - 1.
			int nShow = mGropuMap[rData.m_uPlayerGUID];

			// GetShowUINum picks the top (1) or bottom (2) number sprite for this group.
			if (GetShowUINum(nShow) == 1)
			{
				mSpriteNum1.spriteName = mSpriteName[nShow - 1];
				mSpriteNum1.gameObject.SetActive(true);
			}
			else
			{
				mSpriteNum2.spriteName = mSpriteName[nShow - 1];
				mSpriteNum2.gameObject.SetActive(true);
			}

            if (rData.m_uBatFlag == 1)
            {
                ShowWiner(mSpriteName[nShow - 1]);
                ShowLine(nShow - 1);
                if (mChampionGUID == rData.m_uPlayerGUID && mChampionGUID != 0)
                {
                    ShowChampionLine();
                }
            }
		}
        
		if (mGropuMap.ContainsKey(rTarget.m_uPlayerGUID))
		{
			int nShow = mGropuMap[rTarget.m_uPlayerGUID];
			
			if (GetShowUINum(nShow) == 1)
			{
				mSpriteNum1.spriteName = mSpriteName[nShow - 1];
				mSpriteNum1.gameObject.SetActive(true);
			}
			else
			{
				mSpriteNum2.spriteName = mSpriteName[nShow - 1];
				mSpriteNum2.gameObject.SetActive(true);
			}

            if (rTarget.m_uBatFlag == 1)
            {
                ShowWiner(mSpriteName[nShow - 1]);
                ShowLine(nShow - 1);
                if (mChampionGUID == rTarget.m_uPlayerGUID && mChampionGUID != 0)
                {
                    ShowChampionLine();
                }
            }
		}
        
		// FnalsName acts only in WORLDCUP_FINALS; in other states this branch just suppresses the
		// battle button.
		if (rData.m_uBatFlag == 1)
		{
            FnalsName(rData);
			bBatButton = false;
		}
		else if (rTarget.m_uBatFlag == 1)
		{
            FnalsName(rTarget);
			bBatButton = false;
		}
		
		if (bBatButton)
		{
			if (mGUID != 0 && mTargetGUID != 0)//选手存在
			{
				if (mGUID == Player.PlayerBase.muGUID
			        || mTargetGUID == Player.PlayerBase.muGUID)//上面的人是我
				{
					if (PvpWorldCupManager.GetGameStateByActivity() != mState)
						return;
					
					mBatBtn.SetActive(true);
					UIEventListener.Get(mBatBtn).onClick -= OnBattle;
					UIEventListener.Get(mBatBtn).onClick += OnBattle;
				}
			}
		}
		else//状态不对
		{

		}
	}
    
    /// <summary>
    /// Shows up to the first two group numbers in the list. An empty list only clears the cell, and
    /// mnGroup and mState keep their earlier values in that case.
    /// </summary>
    public void CalculateShow(List<int> nWin, List<string> mSpName, WordlCupGameState state, int nGroup)
    {
        Clear();

        if (nWin.Count <= 0)
            return;
        mnGroup = nGroup;
        mState = state;

        if (GetShowUINum(nWin[0]) == 1)
        {
            mSpriteNum1.spriteName = mSpName[nWin[0] - 1];
            mSpriteNum1.gameObject.SetActive(true);
        }
        else
        {
            mSpriteNum2.spriteName = mSpName[nWin[0] - 1];
            mSpriteNum2.gameObject.SetActive(true);
        }

        if (nWin.Count < 2)
            return;

        if (GetShowUINum(nWin[1]) == 1)
        {
            mSpriteNum1.spriteName = mSpName[nWin[1] - 1];
            mSpriteNum1.gameObject.SetActive(true);
        }
        else
        {
            mSpriteNum2.spriteName = mSpName[nWin[1] - 1];
            mSpriteNum2.gameObject.SetActive(true);
        }
	}
    /// <summary>
    /// Only the dictionary values (1-based group numbers) are used: values above 8 go to the bottom
    /// sprite, others to the top. With zero or more than two entries the cell is only cleared.
    /// ShowWiner uses the mState left by an earlier call, and with two entries the winner sprite
    /// ends on whichever entry is enumerated last.
    /// </summary>
    public void CalculateShow(Dictionary<int, int> nFnalsGroup, List<string> mSpName)
    {
        Clear();

        if (nFnalsGroup.Count <= 0 || nFnalsGroup.Count > 2)//没人 或者超过两人
            return;

        foreach(KeyValuePair<int, int> iter in nFnalsGroup)
		{
            if (iter.Value > 8)
            {
                mSpriteNum2.spriteName = mSpName[iter.Value - 1];
                mSpriteNum2.gameObject.SetActive(true);
            }
            else
            {
                mSpriteNum1.spriteName = mSpName[iter.Value - 1];
                mSpriteNum1.gameObject.SetActive(true);
            }
            ShowWiner(mSpName[iter.Value - 1]);
		}
	}

    /// <summary>
    /// Returns 1 for the top sprite and 2 for the bottom. In WORLDCUP_4, groups above 4 go top only
    /// for 9 to 12. In WORLDCUP_FINALS, groups above 8 go bottom. All other cases use the formula
    /// below.
    /// </summary>
    private int GetShowUINum(int nGroup)
    {
        if( mState == WordlCupGameState.WORLDCUP_4
           && nGroup > 4 )//这64强组比较特殊
        {
			if (nGroup >= 9 && nGroup <= 12)
			{
				return 1;
			}
			
            return 2;
        }
		else if (mState == WordlCupGameState.WORLDCUP_FINALS)//16强第二场显示
        {
			if ( nGroup > 8 )
			{
				return 2;
			}

			return 1;
        }

		// With mnGroup 1 and (int)mState - 3 equal to 1, nNext is 8, so groups 7 and up go to the
		// bottom sprite.
		int nNext = mnGroup * 4 + ( ( (int)mState - 3 ) * 4 );
		if (nGroup + 1 >= nNext )
		{
			return 2;
		}
		
		return 1;
    }
	void ShowWiner(string str)
	{
		if ( mState != WordlCupGameState.WORLDCUP_FINALS )
			return;
		
		mWiner.gameObject.SetActive(true);
		mWiner.spriteName = str;
	}

    void FnalsName(PvpWorldCupEnemyDataMsg rData)
    {
        if ( mState != WordlCupGameState.WORLDCUP_FINALS )
            return;
        mWinName.gameObject.SetActive(true);
        // If the current server time and Get32Time fall in different weeks, the WorldCupUpWeek
        // text is used; otherwise WorldCupCurWeek is used, formatted with the winner's name.
        uint u = GameTool.GetWeekCount(Player.GetCurServerTime());
        uint d = GameTool.GetWeekCount(PvpWorldCupManager.Get32Time());
        if ( u != d )
        {
            mWinName.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupUpWeek).mStrContent, rData.m_szName);
        }
        else
        {
            mWinName.text = string.Format(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupCurWeek).mStrContent, rData.m_szName);
        }
    }
    void Clear()
    {
        if (mNamaLabel != null)
        {
            mNamaLabel.gameObject.SetActive(false);
        }
        if (mNameExLabel != null)
        {
            mNameExLabel.gameObject.SetActive(false);
        }

        if (mWinSprite != null)
        {
            mWinSprite.gameObject.SetActive(false);
        }
        if (mWinExSprite != null)
        {
            mWinExSprite.gameObject.SetActive(false);
        }

        if (mVideoBtn != null)
        {
            mVideoBtn.SetActive(false);
        }
        if (mBatBtn != null)
        {
            mBatBtn.SetActive(false);
        }
		if (mSpriteNum1 != null)
		{
			mSpriteNum1.gameObject.SetActive(false);
		}
		if (mSpriteNum2 != null)
		{
			mSpriteNum2.gameObject.SetActive(false);
		}
		if (mWinName != null)
		{
			mWinName.gameObject.SetActive(false);
		}
		if (mWiner != null)
		{
			mWiner.gameObject.SetActive(false);
		}

		if (mLine1 != null)
			mLine1.SetActive(false);

		if (mLine2 != null)
			mLine2.SetActive(false);

        if (mChampionLine1 != null)
            mChampionLine1.SetActive(false);
        if (mChampionLine2 != null)
            mChampionLine2.SetActive(false);

        // Resetting the champion GUID here is why InitUI assigns it after Clear.
        mChampionGUID = 0;
    }

    void OnBattle(GameObject obj)//这边涉及服务端的交互
    {
        // The request carries the opponent's GUID; if the local player is in neither slot, nothing
        // is sent.
        uint uGUID = 0;
        if (mGUID == Player.PlayerBase.muGUID)
            uGUID = mTargetGUID;
        else if (mTargetGUID == Player.PlayerBase.muGUID)
            uGUID = mGUID;
        else
            return;

        // The state is checked again at click time because the activity may have moved on since
        // the button was shown.
        if (PvpWorldCupManager.GetGameStateByActivity() != mState)
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.WorldCupNotOpen).mStrContent);
            return;
        }

        PvpWorldCupMsg.SendPlayerData(mState, mnGroup, uGUID);
    }

    void OnVideo(GameObject obj)
    {
        if (mGUID == 0 || mTargetGUID == 0)
        {
            return;
        }

        // Disables the clicked collider so repeated clicks cannot send repeated video requests;
        // nothing here re-enables it.
        BoxCollider box = obj.GetComponent<BoxCollider>();
        box.enabled = false;
        PvpWorldCupMsg.AskBatVideoMsg(mState, mGUID, mTargetGUID, mnGroup);
    }


    /// <summary>
    /// Takes a 0-based group index. WORLDCUP_16 lights mLine1 for even and mLine2 for odd indices.
    /// Other states compute a threshold nTemp: indices from 0 up to nTemp - 1 light mLine1, and the
    /// rest light mLine2. For example, in WORLDCUP_8 index 5 gets nTemp 6 and lights mLine1, while
    /// index 7 gets nTemp 7 and lights mLine2.
    /// </summary>
    void ShowLine(int nGroup)
    {
		int nTemp = -1;
		if (mState == WordlCupGameState.WORLDCUP_16)
		{
			if ( nGroup % 2 == 0)
			{
				mLine1.SetActive(true);
			}
			else
			{
				mLine2.SetActive(true);
			}
			return;
		}
		else if (mState == WordlCupGameState.WORLDCUP_8)
		{
			if (nGroup >= 8)
			{
				nTemp = 10;
				if (nGroup >= 12)
				{
					if (nGroup > 14)
					{
						nTemp = 13;
					}
					else
					{
						nTemp = 14;
					}
				}
			}
			else
			{
				nTemp = 2;
				if (nGroup >= 4 && nGroup <= 6)
				{
					nTemp = 6;
				}
				else if (nGroup > 6)
				{
					nTemp = 7;
				}
			}
		}
		else if (mState == WordlCupGameState.WORLDCUP_4)
		{
			if (nGroup >= 8)
			{
				if (nGroup >= 12)
				{
					nTemp = 12;
				}
				else
				{
					nTemp = 16;
				}
			}
			else if (nGroup >= 4)
			{
				nTemp = 4;
			}
			else
			{
				nTemp = 8;
			}
		}
		else if (mState == WordlCupGameState.WORLDCUP_FINALS)
		{
			// In the finals, index 9 gets nTemp 7 and lights mLine2; index 3 gets nTemp 15 and
			// lights mLine1.
			if (nGroup >= 8)
			{
				nTemp = 7;
			}
			else
			{
				nTemp = 15;
			}
		}
		
		// States not handled above leave nTemp at -1, so no line is shown.
		if (nTemp == -1)
			return;

		if ( nGroup >= 0 && nGroup < nTemp )
		{
			mLine1.SetActive(true);
		}
		else
		{
			mLine2.SetActive(true);
		}
	}

    void  TT()
    {
        
    }


    void ShowChampionLine()
    {
        // Copies whichever normal line is active onto the matching champion line and then hides
        // the normal lines, so it must run after ShowLine.
        if (mLine1 == null || mLine2 == null || mChampionLine1 == null || mChampionLine2 == null)
            return;
        mChampionLine1.SetActive(mLine1.activeSelf);
        mChampionLine2.SetActive(mLine2.activeSelf);
        mLine1.SetActive(false);
        mLine2.SetActive(false);
    }
	
}
