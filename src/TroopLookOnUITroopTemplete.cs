/*
 * One slot in the troop queue view. Show stores a time window and fills in the name, count and
 * icon. Update compares the server time with that window on every frame and moves between waiting
 * (0), in progress (1) and finished (2). Background and label changes are made only when the state
 * changes, except in state 1, where the countdown is rewritten every frame. ShowEmpty puts the
 * slot straight into state 2, so Update returns at once for empty slots.
 */
using UnityEngine;

public class TroopLookOnUITroopTemplete : MonoBehaviour
{
    public UILabel uiName;
    public UILabel uiTime;
    public UISprite uiPic;
    public GameObject uiBgIng;
    public GameObject uiBgRing;
    public UILabel uiCount;

    private uint mBeginTime;
    private uint mEndTime;

    /// <summary>
    /// -1 matches no state, so the first Update always applies the matching visuals.
    /// </summary>
    private int mState = -1;

    void Update()
    {
        if(mState == 2)
        {
            return;
        }

        uint curTime = Player.GetCurServerTime();

        // While waiting, the label shows the full duration; a [1000,1120] window shows 120
        // seconds.
        if(curTime < mBeginTime)
        {
            if(mState != 0)
            {
                uiBgIng.SetActive(false);
                uiBgRing.SetActive(true);

                uiTime.text = string.Empty + GameTool.GetStrTimeBySecond((int)(mEndTime-mBeginTime));

                mState = 0;
            }
        }
        else if(curTime > mEndTime)
        {
            // State 2 is final, because Update returns early once it is reached.
            if(mState != 2)
            {
                uiTime.text = Table<StrDicField>.GetField((int)STRDIC_TYPE.TroopLookMakeOver).mStrContent;
                uiBgIng.SetActive(false);
                uiBgRing.SetActive(true);

                mState = 2;
            }
        }
        else
        {
            if(mState != 1)
            {
                uiBgIng.SetActive(true);
                uiBgRing.SetActive(false);

                mState = 1;
            }

            // Shows the time left until mEndTime, down to 0 when the current time equals mEndTime.
            uiTime.text = string.Empty + GameTool.GetStrTimeBySecond((int)(mEndTime - curTime));
        }
    }

    public void Show(MakeProduce produce, uint nBeginTime, uint nEndTime)
    {
        mBeginTime = nBeginTime;
        mEndTime = nEndTime;

        // Resets the state so the next Update works out the visuals again for the new window.
        mState = -1;

          ChildShipField field = Table<ChildShipField>.GetField((int)TroopInterface.GetTabIDByTroopType(produce.mType));
          uiName.text = field.mName;
          uiCount.text = "x" + produce.mCount;
          // Adds a SpriteLoader and sets its atlas path and sprite name through GetComponent,
          // which returns the first SpriteLoader on the object.
          uiPic.gameObject.AddComponent<SpriteLoader>();
          uiPic.gameObject.GetComponent<SpriteLoader>().atlasPath = field.AtlasDir;
          uiPic.gameObject.GetComponent<SpriteLoader>().spriteName = field.spriteName;
          uiPic.gameObject.SetActive(true);


        uiBgIng.SetActive(true);
        uiBgRing.SetActive(false);
    }

    public void ShowEmpty()
    {
        uiName.text = string.Empty;
        uiCount.text = string.Empty;
        uiTime.text = string.Empty;
        uiPic.gameObject.SetActive(true);

        uiBgIng.SetActive(false);
        uiBgRing.SetActive(true);

        mState = 2;
    }
}
