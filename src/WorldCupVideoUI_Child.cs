/*
 * Shows both players of one world-cup match, each with a name, a commander head and a win or lose
 * mark, and requests that match's battle video on click. Init stores the two player GUIDs, the
 * group and the state that OnClickVideo later sends. It clears the view before filling it, so
 * marks from an earlier match don't remain.
 */
using UnityEngine;

public class WorldCupVideoUI_Child : MonoBehaviour
{
    public UISprite mSprite;
    public UISprite mWinSprite;
    public UISprite mLoseSprite;
    public UILabel mNameLabel;

    public UISprite mSprite1;
    public UISprite mWinSprite1;
    public UISprite mLoseSprite1;
    public UILabel mNameLabe1l;

    public GameObject mVideoBtn;

    /// <summary>
    /// Player GUIDs of the two sides, kept for the video request.
    /// </summary>
    private uint mGUID;
    private uint mGUID1;

    private int mGroup;
    private WordlCupGameState mState;

    void Start()
    {
        UIEventListener.Get(mVideoBtn).onClick = OnClickVideo;
    }

    public void Init(PvpWorldCupEnemyDataMsg rData, PvpWorldCupEnemyDataMsg rDataEx,int nGroup,WordlCupGameState state)
    {
        mGUID = rData.m_uPlayerGUID;
        mGUID1 = rDataEx.m_uPlayerGUID;
        mGroup = nGroup;
        mState = state;

        // Hides everything first, so only the marks for this match end up visible.
        Clear();

        mNameLabel.text = rData.m_szName;
        mNameLabel.gameObject.SetActive(true);

        // Flag 1 shows the win mark, 2 shows the lose mark, and any other value shows neither.
        if (rData.m_uBatFlag == 1)
            mWinSprite.gameObject.SetActive(true);
        else if (rData.m_uBatFlag == 2)
            mLoseSprite.gameObject.SetActive(true);

        // The head icon comes from the commander type in the player's battle data. A SpriteLoader
        // is added to the sprite and given that commander row's big-head atlas and image.
        CommanderField tableCO = Table<CommanderField>.GetField(rData.m_PvpBattleData.mBodys.mTroopAttData.mCommander.muCommanderType);
        mSprite.gameObject.SetActive(true);
        mSprite.gameObject.AddComponent<SpriteLoader>();
        mSprite.gameObject.GetComponent<SpriteLoader>().atlasPath = tableCO.mBigHeadAltas;
        mSprite.gameObject.GetComponent<SpriteLoader>().spriteName = tableCO.mBigHeadImageName;


        mNameLabe1l.text = rDataEx.m_szName;
        mNameLabe1l.gameObject.SetActive(true);

        if (rDataEx.m_uBatFlag == 1)
            mWinSprite1.gameObject.SetActive(true);
        else if (rDataEx.m_uBatFlag == 2)
            mLoseSprite1.gameObject.SetActive(true);

        tableCO = Table<CommanderField>.GetField(rDataEx.m_PvpBattleData.mBodys.mTroopAttData.mCommander.muCommanderType);

        mSprite1.gameObject.SetActive(true);
        mSprite1.gameObject.AddComponent<SpriteLoader>();
        mSprite1.gameObject.GetComponent<SpriteLoader>().atlasPath = tableCO.mBigHeadAltas;
        mSprite1.gameObject.GetComponent<SpriteLoader>().spriteName = tableCO.mBigHeadImageName;
    }

    private void OnClickVideo(GameObject obj)
    {
        // Sends the stored state, both GUIDs and the group, so Init must have run before the
        // button is clicked.
        PvpWorldCupMsg.AskBatVideoMsg(mState, mGUID, mGUID1,mGroup);
    }

    private void Clear()
    {
        mSprite.gameObject.SetActive(false);
        mWinSprite.gameObject.SetActive(false);
        mLoseSprite.gameObject.SetActive(false);
        mNameLabel.gameObject.SetActive(false);

        mSprite1.gameObject.SetActive(false);
        mWinSprite1.gameObject.SetActive(false);
        mLoseSprite1.gameObject.SetActive(false);
        mNameLabe1l.gameObject.SetActive(false);
    }
}
