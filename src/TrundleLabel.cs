/*
 * Scrolls a UILabel leftward at mfSpell units per second. OnPlay sets the text, puts the label at
 * x = mfClipEnd and precomputes the stopping x. Update then shifts the label each frame until that
 * x is reached. There it either stops and invokes PlayFinish or, when IsLoop is set, calls OnPlay
 * with the same text to restart.
 */
using UnityEngine;

public class TrundleLabel : MonoBehaviour 
{
    public UILabel mLabel;
    public float mfSpell = 30;              // 文本移动速度
    public float mfClipBeing;               // 开始位置
    public float mfClipEnd;                 // 结束位置 （左为负，右为正）
    public bool IsLoop = true;              // 是否循环

    private bool mbPlay;
    public delegate void TextPlayEnd();
    public TextPlayEnd PlayFinish;

    private float mfEndX;

    /// <summary>
    /// 逐帧更新
    /// </summary>
    void Update()
    {
        if (mbPlay == false)
            return;

        Vector3 vec = mLabel.gameObject.transform.localPosition;
        

          vec.x -= mfSpell * Time.deltaTime;
           
        // On the frame the step reaches mfEndX the moved position is not written, so the label
        // keeps its last x until OnPlay resets it.
        if (mfEndX >= vec.x)
        {
            if (IsLoop == false)
            {
                mbPlay = false;
            
                if (PlayFinish != null)
                  PlayFinish();
            }
            else {
                OnPlay(mLabel.text);
            }
        }
        else
            mLabel.gameObject.transform.localPosition = vec;
    }

    /// <summary>
    /// 传入一段文本，把这段文本移动起来
    /// </summary>
    public void OnPlay(string strLabel)
    {
        if (string.IsNullOrEmpty(strLabel))
            return;

        mLabel.text = strLabel;

        Vector3 vec = mLabel.transform.localPosition;
        mLabel.transform.localPosition = new Vector3(mfClipEnd, vec.y, vec.z);

        mfEndX = CalEndX();

        mbPlay = true;
    }

    private float CalLabelX()
    {
        return (mLabel.relativeSize.x * mLabel.gameObject.transform.localScale.x);
    }

    /// <summary>
    /// Both branches give mfClipEnd minus (label width plus the gap between the clip bounds). For
    /// example, bounds -100 and 100 with a 50-wide label give 100 - (50 + 200) = -150.
    /// </summary>
    private float CalEndX()
    {
        float clipDistance = Vector2.Distance(new Vector2(mfClipEnd, 0), new Vector2(mfClipBeing, 0));

        float endX = CalLabelX() + clipDistance;

        if (mfClipEnd >= 0)
            endX = mfClipEnd - endX;
        else
            endX = -endX + mfClipEnd;

        return endX;
    }

 

}
