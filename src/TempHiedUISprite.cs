/*
 * Zeroes the red channel of each listed image button's target sprite at start and keeps green,
 * blue and alpha.
 */
using UnityEngine;

public class TempHiedUISprite : MonoBehaviour {

    public UIImageButton[] mHideUIBtn;

	// Use this for initialization
	void Start () {
        foreach (UIImageButton btn in mHideUIBtn)
        {
            btn.target.color = new Color(0, btn.target.color.g, btn.target.color.b, btn.target.color.a);
        }
	}
}
