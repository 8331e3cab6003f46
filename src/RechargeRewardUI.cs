/*
 * Shows two texts from one recharge table row and pages between rows, either by drag or through
 * MoveUI, using a two-stage slide. PlayAnimation tweens the panel off to one side. When that tween
 * ends, BeginTwPosFinish loads the new row through Set, jumps the panel to the opposite side and
 * tweens it back to where it started. mPlay stays set through the whole sequence, so drags and
 * MoveUI calls are ignored until EndTwPosFinish clears it.
 */
using UnityEngine;

public class RechargeRewardUI : MonoBehaviour
{
    public UILabel mVipLvLabel;
    public UILabel mRewardLabel;

    public TweenPosition mBeginTwPos;
    public TweenPosition mEndTwPos;

    private int mTabID = 0;
    private Vector3 mInitPos = Vector3.zero;
    /// <summary>
    /// Direction of the current page turn, where a positive value means moving to the next index.
    /// PlayAnimation and BeginTwPosFinish read it to choose which edge to leave by and which edge
    /// to come back from.
    /// </summary>
    private int mbLorY = 0;
    public float mBeginX = -900;
    public float mEndX = 1310;
    
    private bool mPlay = false;


    public void Set(RechargeField tab)
    {
        mTabID = tab.mIndex;

        mVipLvLabel.text = tab.mstrTipsEx;
        mRewardLabel.text = tab.mstrTips2;
    }

    void OnDrag(Vector2 delta)
    {
        if (mPlay)
            return;

        int nTab = mTabID;
        mbLorY = 0;

        // A drag to the right goes to the previous index and a drag to the left goes to the next
        // one. A drag with no horizontal part is ignored.
        if(delta.x > 0)
        {
            nTab--;
            mbLorY = -1;
        }
        else if (delta.x < 0)
        {
            nTab++;
            mbLorY = 1;
        }
        else
        {
            return;
        }

        if (nTab < 0)
            return;

        // The move happens only if some row has exactly that index, so dragging past either end of
        // the table does nothing.
        foreach (RechargeField tableItem in Table<RechargeField>.GetElemAt())
        {
            if( tableItem.mIndex == nTab)
            {
                mTabID = nTab;
                PlayAnimation();
                break;
            }
        }
    }

    public void MoveUI(int nLorY)
    {
        if (mPlay)
            return;

        mbLorY = nLorY;

        int nTab = mTabID;
        nTab += nLorY;

        bool bFind = false;

        foreach (RechargeField tableItem in Table<RechargeField>.GetElemAt())
        {
            if (tableItem.mIndex == nTab)
            {
                bFind = true;
                break;
            }
        }
        if (bFind)
        {
            mTabID = nTab;
            PlayAnimation();
        }
        else
        {
            string strContent = string.Empty;
            // No row has the target index: -1 shows the left-button text, and any other direction
            // shows the right-button text.
            if( -1 == nLorY )
            {
                strContent  = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipClickLeftBtn).mStrContent;
            }
            else
            {
                strContent = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipClickRightBtn).mStrContent;
            }

            CommonTip.PushMsg(strContent);
        }
    }

    void PlayAnimation()
    {
        mPlay = true;
        // Saved so that BeginTwPosFinish can send the panel back to this spot.
        mInitPos = this.gameObject.transform.localPosition;

        Vector3 moveTo = mInitPos;
        // Example with the default values: moving forward (mbLorY 1) slides out to x -900, then
        // BeginTwPosFinish jumps to 1310 and slides back in. Moving back does the mirror of this.
        if (mbLorY > 0)
            moveTo.x =  mBeginX;
        else
            moveTo.x = mEndX;

        mBeginTwPos.from = mInitPos;
        mBeginTwPos.to = moveTo;

        mBeginTwPos.enabled = true;
        mBeginTwPos.eventReceiver = this.gameObject;
        mBeginTwPos.callWhenFinished = "BeginTwPosFinish";
        mBeginTwPos.Reset();
        mBeginTwPos.Play(true);
    }

    void BeginTwPosFinish()
    {       
       RechargeField tableItem = Table<RechargeField>.GetField(mTabID);
        Set(tableItem);

        Vector3 moveTo = mInitPos;
        if (mbLorY > 0)
            moveTo.x = mEndX;
        else
            moveTo.x = mBeginX;

        this.gameObject.transform.localPosition = moveTo;

        mEndTwPos.from = moveTo;
        mEndTwPos.to = mInitPos;

        mEndTwPos.enabled = true;
        mEndTwPos.eventReceiver = this.gameObject;
        mEndTwPos.callWhenFinished = "EndTwPosFinish";
        mEndTwPos.Reset();
        mEndTwPos.Play(true);
    }

    void EndTwPosFinish()
    {
        mPlay = false;
    }
}
