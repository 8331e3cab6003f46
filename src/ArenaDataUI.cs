/*
 * Shows one row of the arena challenger list. FlushInfo stores the slot index, looks it up in
 * ArenaOpeate.ChallengerList and hides the row when no entry exists. Otherwise it fills in rank,
 * name, level, power and the commander portrait. The challenge button checks the remaining arena
 * challenge count, starts an arena battle against the entry at SlotID and keeps that entry in
 * ArenaMainUI.ArenaTargeData.
 */
using UnityEngine;

public class ArenaDataUI : MonoBehaviour {

    public UILabel RankText;
    public UILabel PlayerName;//名字
    public UILabel Level;//等级
    public UILabel BattleValue;//战斗力
    public GameObject ChallengeBtn;//挑战按钮
    public UISprite CommanderHead;

    /// <summary>
    /// Index into ArenaOpeate.ChallengerList, set by FlushInfo and read again when the challenge
    /// button is clicked.
    /// </summary>
    public ushort SlotID;

    private ArenaStruct GetData(int nIndex)
    {
        // Out-of-range indexes give null: a slot past the end of the list is hidden.
        if (nIndex < 0 || nIndex >= ArenaOpeate.ChallengerList.Count)
        {
            return null;
        }        
        return ArenaOpeate.ChallengerList[nIndex];
    }
    // Use this for initialization
    void Start () 
    {
        UIEventListener.Get(ChallengeBtn).onClick = OnClickChallengeBtn;
    }

    public void FlushInfo(ushort nSlotID)
    {
        SlotID = nSlotID;
        ArenaStruct data = GetData(nSlotID);
        gameObject.SetActive(data != null);
        if (data == null)
        {
            return;
        }
        

        // mRank is zero-based, so a rank of 0 is shown as "1".
        RankText.text = (data.mRank + 1).ToString();
        PlayerName.text = data.mszName;
        Level.text = data.mLevel.ToString();
        BattleValue.text = data.mBattleValue.ToString();

        //显示头像
        CommanderArchive commArchive = data.mPvpBattleData.mBodys.mTroopAttData.mCommander;
        // Portrait: the commander type selects a CommanderField whose atlas and image name are
        // applied to the head sprite.
        CommanderField field = Table<CommanderField>.GetField(commArchive.muCommanderType);
        UIResHelper.SetSpriteImg(CommanderHead, field.mAltas, field.mImageName);
    }

    private void OnClick()
    {      
        GameObject obj = gameObject.transform.parent.gameObject;        
        obj.GetComponent<ArenaMainUI>().ShowChallengeTip(SlotID);      
    }

    //挑战按钮
    private void OnClickChallengeBtn(GameObject go)
    {
        // The rank before the fight is saved so the result screen can compare it with the new rank
        // and choose its layout.
        Player.PlayerBase.mOldRank = Player.PlayerBase.mRank;
        // The remaining challenge count is a bit field of a player parameter, read by index, start
        // and length.
        int nChallengeById = Player.PlayerBase.GetPlayerParam(GameMD.MD_ARENA_COUNT.mIndex,
                                                                GameMD.MD_ARENA_COUNT.mStart,
                                                                GameMD.MD_ARENA_COUNT.mLen);
        if (nChallengeById <= 0)//挑战次数为0
        {
            CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.NoArenaCount).mStrContent);
            return;            
        }

        // The entry is read again by SlotID at click time, so it reflects the list as it is now,
        // not as it was at FlushInfo.
        ArenaStruct TargeData = GetData(SlotID);
        BattleDelegate.BattleStart(new ArenaBattleCmd { mRank = TargeData.mRank, mGUID = TargeData.mGUID });
        // Kept in a static so the arena result screen can show the opponent's name, level and
        // power.
        ArenaMainUI.ArenaTargeData = TargeData;
    }
}
