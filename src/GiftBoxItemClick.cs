/*
 * Handles a click on one gift box slot. If mItemSprite is set and its animation is idle, the click
 * plays the animation, hides the fade objects, and one second later opens slot nIndex through
 * mGiftBoxUI. Without mItemSprite, the slot opens at once. The box sound plays on every click.
 */
using UnityEngine;

public class GiftBoxItemClick : MonoBehaviour {

	public GiftBoxUI mGiftBoxUI;	
	
	public byte nIndex = 255;
    public GameObject mAlphaObj;

    public UISprite mItemSprite = null;
    void OnClick()
    {
        if(mItemSprite)
        {
            if (!mItemSprite.gameObject.animation.isPlaying)
            {
                mItemSprite.gameObject.animation.Play();
                Invoke("DelayClose", 1f);
                mAlphaObj.GetComponent<UIDelayShowEx>().Hide();
                mGiftBoxUI.GetComponent<UIDelayShow>().Hide();

                foreach(GiftBoxItemUI item in mGiftBoxUI.mGiftBoxItemUI)
                {
                    item.gameObject.GetComponent<UIDelayShowEx>().Hide();
                }
              
            }
        }
        else
        {
            mGiftBoxUI.TweenRot(nIndex);
        }

        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sgift_Box;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    void DelayClose()
    {
        mGiftBoxUI.TweenRot(nIndex);
    }
}
