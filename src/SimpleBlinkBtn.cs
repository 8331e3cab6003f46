/*
 * Blinks a UIImageButton by switching its target sprite between hover and normal every eclps ticks
 * while it is on. The public toggle field requests the state, and the private Toggle follows it;
 * switching off restores the normal image. While it blinks, a change to toggle is applied only at
 * the next blink step.
 */
using UnityEngine;

public class SimpleBlinkBtn : MonoBehaviour {

    public UIImageButton imgBtn;

    public bool toggle;
    public int eclps = 200;
    private bool mbToggle;   
    private bool mbflag;

    private long mTickCount;

    private bool Toggle
    {
        get { return mbToggle; }
        set { mbToggle = value; if (!mbToggle) { imgBtn.NormalImage(); } }
    }
	void Start () 
    {
        imgBtn = GetComponent<UIImageButton>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Toggle)
        {
            long liTickCount = TimeUtil.TickCount;
            if (mTickCount < liTickCount)
            {
                if (mbflag)
                {
                    imgBtn.target.spriteName = imgBtn.hoverSprite;
                }
                else
                {
                    imgBtn.target.spriteName = imgBtn.normalSprite;
                }
                mTickCount = liTickCount + eclps;
                mbflag = !mbflag;

                if (Toggle != toggle)
                {
                    Toggle = toggle;
                }
            }
        }
        else
        {
            if(Toggle != toggle)
                Toggle = toggle;
        }
	}
}
