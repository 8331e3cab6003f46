/*
 * Scrolls a list of strings horizontally inside a clipped UIPanel, like a ticker. The strings are
 * joined with padding spaces into a main label cloned from labelMoudle. When their total width
 * exceeds the clip width, an auxiliary clone holding enough of the list to cover that width
 * follows right behind the main label. On each fixed step both labels move left, and a label that
 * passes its target (the module's x minus its own text width) is moved to just after the other
 * label, so the text wraps without a gap. Callers fill TextList, then call Reset or UpdateString,
 * and Play or Stop.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class ScrollingTable : MonoBehaviour
{
    public GameObject labelMoudle;
    public int padding;
    /// <summary>
    /// Scroll speed in local units per second; with a fixed step of 0.02 s, each label moves 1 unit
    /// per step.
    /// </summary>
    private float speed = 50.0f;

    private Transform mMainTrans;
    private Transform mAuxTrans;
    private UILabel mMainLabel;
    private UILabel mAuxiliaryLabel;

    StringList mStringList = new StringList();
    UIPanel mPanel;
    UIFont mFont;
    bool mNoNeedToMove;
    bool mPause;
    bool mPlay;

    Vector3 mMainTargetPos = new Vector3();
    Vector3 mAuxTargetPos = new Vector3();

    Transform mMoudleTransform;
    UILabel mMoudleLabel;


    #region ChachedMember
    /// <summary>
    /// Reads mMainLabel's transform on first use, so the main label must already have been created
    /// by FillMainLabel.
    /// </summary>
    public Transform cachedMainTrans
    {
        get
        {
            if (mMainTrans == null)
            {
                mMainTrans = mMainLabel.transform;
            }

            return mMainTrans;
        }
    }

    public Transform cachedAuxTrans
    {
        get
        {
            if (mAuxTrans == null)
            {
                mAuxTrans = mAuxiliaryLabel.transform;
            }

            return mAuxTrans;
        }
    }

    public StringList TextList
    {
        get
        {
            return mStringList;
        }
    }

    public UIPanel MyPanel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = this.GetComponent<UIPanel>();
            }

            return mPanel;
        }
        set
        {
            mPanel = value;
        }
    }

    private UIFont MoudleFont
    {
        get
        {
            if (mFont == null)
            {
                UILabel.DynamicFont font = labelMoudle.GetComponent<UILabel>().dynamicFont;
                // The module label's dynamic font enum value is used as an index into
                // UILabel.UIFonts.
                mFont = UILabel.UIFonts[(int)font];
            }

            return mFont;
        }
        set
        {
            mFont = value;
        }
    }

    private Transform MoudleTrans
    {
        get
        {
            if (mMoudleTransform == null)
            {
                mMoudleTransform = labelMoudle.transform;
            }
            return mMoudleTransform;
        }
        set
        {
            mMoudleTransform = value;
        }
    }
    public UILabel MoudleLabel
    {
        get
        {
            if (mMoudleLabel == null)
            {
                mMoudleLabel = labelMoudle.GetComponent<UILabel>();
            }
            return mMoudleLabel;
        }
        set
        {
            mMoudleLabel = value;
        }

    }
    #endregion

    #region Unity_Method

    void FixedUpdate()
    {
        // Labels move only when the text is wider than the clip, the table is not paused, and Play
        // has been called.
        if (!mNoNeedToMove)
        {
            if (!mPause)
            {
                if (mPlay)
                {
                    OnUpdate();
                }
            }
        }
        
    }

    void OnUpdate()
    {
        MoveForward(cachedMainTrans, Time.fixedDeltaTime);
        MoveForward(cachedAuxTrans, Time.fixedDeltaTime);

        if (CheckArrived(cachedMainTrans, mMainTargetPos))
        {
            MainLabelBack();
        }

        if (CheckArrived(cachedAuxTrans, mAuxTargetPos))
        {
            AuxiliaryLabelBack();
        }
    }
    #endregion

    #region private Method
    void MoveForward(Transform moveTarget, float deltaTime)
    {
        Vector3 tarLocalPos = moveTarget.localPosition;
        tarLocalPos.x -= deltaTime * speed;
        moveTarget.localPosition = tarLocalPos;
    }

    bool CheckArrived(Transform curTrans, Vector3 tarPos)
    {
        // Returns true once the label is at or left of its target, so overshooting within one step
        // still counts as arrival.
        float tempLengthVer = curTrans.localPosition.x - tarPos.x;
        if (tempLengthVer < 0.01f)
        {
            return true;
        }

        return false;
    }

    void MainLabelBack()
    {
        // Places the main label right after the auxiliary one: its x becomes the auxiliary's x
        // plus the auxiliary text width, padding included.
        Vector3 tarLocalPos = cachedAuxTrans.localPosition;
        tarLocalPos.x += CalOneStrLength(mAuxiliaryLabel.text);
        cachedMainTrans.localPosition = tarLocalPos;
    }

    void AuxiliaryLabelBack()
    {
        Vector3 tarLocalPos = cachedMainTrans.localPosition;
        tarLocalPos.x += CalOneStrLength(mMainLabel.text);
        cachedAuxTrans.localPosition = tarLocalPos;
    }

    void ReSetLabelState()
    {
        if (mNoNeedToMove)
        {
            if (mAuxiliaryLabel != null)
            {
                mAuxiliaryLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (mAuxiliaryLabel != null)
            {
                mAuxiliaryLabel.gameObject.SetActive(true);
            }
            else
            {
                CreateAuxiliaryLabel();
                mAuxiliaryLabel.gameObject.SetActive(true);
            }
        }
    }

    void ReCalLabelPos()
    {
        // The main label starts at the module's position; when scrolling, the auxiliary label
        // starts right after the main text.
        cachedMainTrans.localPosition = labelMoudle.transform.localPosition;
        if (!mNoNeedToMove)
        {
            if (mAuxiliaryLabel != null)
            {
                Vector3 tarLocalPos = cachedMainTrans.localPosition;
                tarLocalPos.x += CalOneStrLength(mMainLabel.text);
                cachedAuxTrans.localPosition = tarLocalPos;
            }
        }
    }

    void ReCalLabelTarget()
    {
        // A label has left the view once its x lies a full text width left of the module's start;
        // for example, module x 0 and width 400 give a target of -400.
        mMainTargetPos = labelMoudle.transform.localPosition;
        mMainTargetPos.x -= CalOneStrLength(mMainLabel.text);

        if (!mNoNeedToMove)
        {
            if (mAuxiliaryLabel != null)
            {
                mAuxTargetPos = labelMoudle.transform.localPosition;
                mAuxTargetPos.x -= CalOneStrLength(mAuxiliaryLabel.text);
            }
        }
    }

    void CreateMainLabel()
    {
        GameObject go = (GameObject)NGUITools.AddChild(gameObject, labelMoudle);
        go.SetActive(true);
        go.name = "MainLabel";
        go.transform.localPosition = labelMoudle.transform.localPosition;

        mMainLabel = go.GetComponent<UILabel>();
        mMainLabel.font = MoudleFont;
    }

    void CreateAuxiliaryLabel()
    {
        GameObject go = (GameObject)NGUITools.AddChild(gameObject, labelMoudle);
        go.SetActive(true);
        go.name = "AuxiliaryLabel";
        go.transform.localPosition = labelMoudle.transform.localPosition;
        mAuxiliaryLabel = go.GetComponent<UILabel>();
        mAuxiliaryLabel.font = MoudleFont;
    }


    //计算需要初始化的相关信息
    float CalPixelLength(Transform trans)
    {
        // Width of the widget bounds under the transform, multiplied by its x scale.
        return NGUIMath.CalculateRelativeWidgetBounds(trans).size.x * trans.localScale.x;
    }

    float CalOneStrLength(string str)
    {
        if (MoudleLabel.font == null)
        {
            MoudleLabel.font = MoudleFont;
        }

        // The module label serves as a measuring scratch, so its text is overwritten on every
        // call; the width is relativeSize.x times the module's x scale.
        MoudleLabel.text = str;
        return (MoudleLabel.relativeSize.x) * MoudleTrans.localScale.x;
    }

    float CalAllStrLength()
    {
        float ret = 0;
        foreach (string str in mStringList)
        {
            ret += CalOneStrLength(str);
            // Padding is measured as padding times the width of one space, not as the joined space
            // string used by the fill methods.
            ret += padding * CalOneStrLength(" ");
        }

        return ret;
    }

    //检查字符串长的时候，启动Auxiliary
    bool CheckStrLength()
    {
        float allSize = CalAllStrLength();
        Vector4 clipR = MyPanel.clipRange;
        // clipRange.z is the clip width. Text that fits within it stays still, and the auxiliary
        // label is hidden.
        if (allSize <= clipR.z)
        {
            //no  need to move
            mNoNeedToMove = true;
        }
        else
        {
            //need to move
            mNoNeedToMove = false;
        }

        return !mNoNeedToMove;
    }

    void FillMainLabel()
    {
        if (mMainLabel == null)
        {
            CreateMainLabel();
        }
        string padStr = string.Empty;
        for (int i = 0; i < padding; i++)
        {
            padStr += " "; 
        }

        string newStr = string.Empty;
        foreach (string str in mStringList)
        {
            newStr += str;
            newStr += padStr;
        }

        mMainLabel.text = newStr;
        ForcePixelPerfect(cachedMainTrans);
    }

    void FillAuxLabel()
    {
        if(mAuxiliaryLabel == null)
        {
            CreateAuxiliaryLabel();
        }
        string padStr = string.Empty;
        for (int i = 0; i < padding; i++)
        {
            padStr += " ";
        }

        //part two
        string newStr = string.Empty;
        float lengthVer = 0;
        Vector4 clipR = MyPanel.clipRange;
        foreach (string str in mStringList)
        {
            newStr += str;
            newStr += padStr;
            lengthVer += CalOneStrLength(str);
            lengthVer += CalOneStrLength(padStr);

            // Strings are added until the accumulated width reaches the clip width, so the
            // auxiliary label covers the whole view while the main label scrolls away.
            if (lengthVer >= clipR.z)
            {
                break;
            }
        }
        if (lengthVer < clipR.z)
        {
            // Any remaining shortfall is padded with spaces, counting one per font size times
            // pixel size; for example, 50 units short with size 20 and pixel size 1 gives
            // ceil(2.5) = 3 spaces. mFont is read directly here; the MoudleFont getter fills it
            // when a label is created.
            int newLav = Mathf.CeilToInt(((clipR.z - lengthVer)) / (mFont.size * mFont.pixelSize));
            for (int i = 0; i < newLav; i++)
            {
                newStr += " ";
            }
        }

        mAuxiliaryLabel.text = newStr;
        ForcePixelPerfect(cachedAuxTrans);
    }

    void RefreshPosition()
    {
        if (mNoNeedToMove)
        {
            return;
        }

        //计算Luable离目标位置的距离
        float mainLength = cachedMainTrans.localPosition.x - mMainTargetPos.x;
        float auxLength = cachedAuxTrans.localPosition.x - mAuxTargetPos.x;

        //离目标距离短的Luable返回
        if (mainLength < auxLength)
        {
            AuxiliaryLabelBack();
        }
        else
        {
            MainLabelBack();
        }
    }
    #endregion

    #region public Method

    public void Play()
    {
        mPlay = true;
    }

    public void Stop()
    {
        mPlay = false;
    }
    public void Reset()
    {
        // The auxiliary text is filled only when scrolling is needed, then the main label.
        // Visibility, start positions and targets follow in that order, since positions and
        // targets read the new texts.
        if (CheckStrLength())
        {
            FillAuxLabel();
        }
        FillMainLabel();

        ReSetLabelState();
        ReCalLabelPos();
        ReCalLabelTarget();
    }
    public void UpdateString()
    {
        bool wasStill = mNoNeedToMove;
        if (CheckStrLength())
        {
            FillAuxLabel();
        }

        FillMainLabel();
        // A switch between still and scrolling restarts positions from the module position;
        // otherwise the current scroll position is kept.
        if (wasStill != mNoNeedToMove)
        {
            ReSetLabelState();
            ReCalLabelPos();
        }
        else
        {
            RefreshPosition();
        }
        ReCalLabelTarget();
    }

    //保证绝对的像素标准
    void ForcePixelPerfect(Transform mLabelTrans)
    {
        Vector3 forceScale = mLabelTrans.localScale;
        // Scale x and y become font size times pixel size; for example, size 20 and pixel size 1
        // give (20, 20, 1).
        forceScale.x = MoudleFont.size * MoudleFont.pixelSize;
        forceScale.y = forceScale.x;
        forceScale.z = 1;
        mLabelTrans.localScale = forceScale;
    }

    #endregion
}
