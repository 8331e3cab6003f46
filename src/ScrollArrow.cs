/*
 * Shows or hides a left and a right arrow as a scroll bar moves, using showValue as a margin from
 * each end; Start attaches the handler to the bar's change event.
 */
using UnityEngine;

public class ScrollArrow : MonoBehaviour
{
    public GameObject lArrow;
    public GameObject rArrow;
    public UIScrollBar scrollBar;
    public float showValue = 0.1f;

    // Use this for initialization
    void Start()
    {
        scrollBar.onChange += OnScrollBarChange;
    }

    void OnScrollBarChange(UIScrollBar sb)
    {
        bool needJudge = true;
        // At either end with a bar that fills the track, the content fits and both arrows keep
        // their current state.
        if (sb.scrollValue == 0.0f || sb.scrollValue == 1.0f)
        {
            if (sb.barSize == 1.0f)
            {
                needJudge = false;
            }
        }

        if(needJudge)
        {
            if (rArrow != null)
            {
                // With showValue 0.1, a value of 0.5 shows both arrows, while 0.95 hides the right
                // one and keeps the left.
                if (sb.scrollValue < 1.0f - showValue)
                {
                    rArrow.SetActive(true);
                }
                else
                {
                    rArrow.SetActive(false);
                }
            }

            if (lArrow != null)
            {
                if (sb.scrollValue > showValue)
                {
                    lArrow.SetActive(true);
                }
                else
                {
                    lArrow.SetActive(false);
                }
            }
        }
    }
}
