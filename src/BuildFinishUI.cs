/*
 * Controls one building's indicator, which has a clickable button, a countdown label with a clock
 * sprite, and one extra sprite shared by a "full" state and a "level" state. ShowBtn sets the
 * click component's building and message fields, and the first time it also loads the button
 * sprites from the finish-icon table and restarts a position tween. ShowTimeLabel updates the
 * countdown, and ShowOtherSprite or ShowBuildLvSprite swaps the extra sprite. bLoadBtn and
 * bLoadTime make each sprite setup run once until Clear resets them. ShowBtn and ShowTimeLabel
 * both call ClearOther first, which hides the extra sprite.
 */
using UnityEngine;

public class BuildFinishUI : MonoBehaviour
{
    /// <summary>
    /// 点击按钮
    /// </summary>
    public GameObject mBtn;
    //背景
    public UISprite mBackground;
    //时间
    public GameObject mTime;
    //时钟 背景
    public UISprite mTimeSprite;
    //第三张图片
    public UISprite mOtherSprite;
    //建筑guid
    public ulong mGUID;
    
    /// <summary>
    /// Record which variant the extra sprite is showing and block repeat loads of that variant.
    /// Each show method sets one flag and clears the other.
    /// </summary>
    public bool mIsLv = false;
    public bool mIsFull = false;
    public TweenPosition mBtnTween;
    /// <summary>
    /// X used for both tween ends while the clock sprite is visible.
    /// </summary>
    public float mTweePosX = -30.0f;

    /// <summary>
    /// Once-only guards: bLoadTime for the clock sprite name, and bLoadBtn for the button sprites
    /// and tween.
    /// </summary>
    private bool bLoadTime = false;
    private bool bLoadBtn = false;

    /// <summary>
    /// Copy of the tween's starting point. ShowBtn overwrites mBtnTween.from, and this copy lets it
    /// put the original start back.
    /// </summary>
    private Vector3 mTweePos = new Vector3(0, 0, 0);

    void OnEnable()
    {
        // Captured on enable, before any ShowBtn call in this activation changes the tween.
        mTweePos = mBtnTween.from;
    }

    public void Clear()
    {
        mBtn.GetComponent<BuildFinish_Click>().mBuildGUID = 0;
        mBtn.GetComponent<BuildFinish_Click>().mMsgType = 0;
        // Placeholder text; the label is hidden right after this.
        mTime.GetComponent<UILabel>().text = "99:99:99";
        mTime.SetActive(false);
        mTimeSprite.gameObject.SetActive(false);
        mBtn.SetActive(false);
        bLoadTime = false;
        bLoadBtn = false;
        mIsLv = false;
        mIsFull = false;
    }

    void ClearOther()
    {
        mIsLv = false;
        mIsFull = false;
        mOtherSprite.gameObject.SetActive(false);
    }

    public void ShowBtn(MsgDef msgType, BuildingArchive build, byte Type)
    {
        ClearOther();

         mGUID = build.m_uBuildGUID;
        //建筑guid
        mBtn.GetComponent<BuildFinish_Click>().mBuildGUID = build.m_uBuildGUID;
         mBtn.GetComponent<BuildFinish_Click>().mMsgType = Type;
        mBtn.GetComponent<BuildFinish_Click>().mMsgDefType = msgType; 

        BuildFinishIconField tTab = HomeTabLogic.GetFinishIconTab(build);

        // The button sprites and tween are set up only once. Later calls update only the click
        // component's fields.
        if (tTab != null && !bLoadBtn)
        {
            UIImageButton tUIIamgeBtn = mBtn.GetComponent<UIImageButton>();
            tUIIamgeBtn.target.spriteName = tTab.mNormalSprite;
            tUIIamgeBtn.normalSprite = tTab.mNormalSprite;
            tUIIamgeBtn.hoverSprite = tTab.mHoverSprite;
            tUIIamgeBtn.pressedSprite = tTab.mPressedSprite;
            tUIIamgeBtn.target.gameObject.SetActive(true);
            bLoadBtn = true;

            Vector3 from = mBtn.transform.localPosition;
            // With the clock visible, both tween ends move to mTweePosX (-30 by default). The
            // start keeps the button's current y and z, and the end keeps its own y and z.
            if(mTimeSprite.gameObject.activeSelf)
            {
                from.x = mTweePosX;
                mBtnTween.from = from;

                from = mBtnTween.to;
                from.x = mTweePosX;
                mBtnTween.to = from;

            }
            else
            {
                // Without the clock, both ends are set to the saved start point, so the tween does
                // not move the button.
                mBtnTween.from = mTweePos;

                from = mTweePos;
                from.x = mTweePos.x;
                mBtnTween.to = from;
            }

            

            // Moves the button to the tween's start before enabling it, so the button does not
            // jump from where it was.
            mBtn.transform.localPosition = mBtnTween.from;

            mBtnTween.enabled = true;

            mBtn.SetActive(true);
        }
    }

    public void ShowTimeLabel(int time,BuildingArchive build,bool isshow)
    {
        ClearOther();

        mGUID = build.m_uBuildGUID;

        mTime.GetComponent<UILabel>().text = GameTool.GetStrTimeBySecond(time);
        mTime.SetActive(isshow);
        

        // The clock sprite name is loaded from the table only once, until Clear runs.
        if(!bLoadTime)
        {
            bLoadTime = true;

            BuildFinishIconField tTab = HomeTabLogic.GetFinishIconTab(build);

            mTimeSprite.spriteName = tTab.mStrTimeSpriteName;
        }

        // If a visible clock is hidden while the button is loaded, bLoadBtn is reset. The next
        // ShowBtn then rebuilds the tween without the clock offset.
        if(!isshow && mTimeSprite.gameObject.activeSelf && bLoadBtn)
        {
            bLoadBtn = false;
        }

        mTimeSprite.gameObject.SetActive(isshow);
    }

    public void ShowOtherSprite(BuildingArchive build)
    {
        // The "full" variant takes mStrTimeSpriteName from the default finish-icon lookup. Calling
        // it again while it is already full does nothing.
        if (!mIsFull)
        {
            BuildFinishIconField tTab = HomeTabLogic.GetFinishIconTab(build);

            mOtherSprite.spriteName = tTab.mStrTimeSpriteName;

            mOtherSprite.gameObject.SetActive(true);
            mIsFull = true;
            mIsLv = false;

            mGUID = build.m_uBuildGUID;
        }
    }

    public void ShowBuildLvSprite(BuildingArchive build)
    {
        if(!mIsLv)
        {
            // The "level" variant looks up the RES_ALL resource type explicitly and reuses the
            // same sprite field.
            BuildFinishIconField tTab = HomeTabLogic.GetFinishIconTabByType(build, (byte)BuildFinishIconResType.RES_ALL);

            mOtherSprite.spriteName = tTab.mStrTimeSpriteName;

            mOtherSprite.gameObject.SetActive(true);
            mIsLv = true;
            mIsFull = false;

            mGUID = build.m_uBuildGUID;
        }
    }
}
