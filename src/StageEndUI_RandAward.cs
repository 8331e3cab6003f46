/*
 * Runs a card-flip reveal for one end-of-stage award slot. SetSelect picks the award (the earned
 * one if selected, a random one otherwise) and fills the icon. It then turns the card from 0 to 90
 * degrees on Y, swaps in the award face at the midpoint and turns it back to 0. When the flip ends
 * on a selected card it plays a scale tween and shows the highlight objects. Clicking the award
 * icon opens an item, equipment or currency tooltip, chosen by the award type.
 */
using UnityEngine;

public class StageEndUI_RandAward : MonoBehaviour {

    public UISprite spriteIcon;
    public UILabel labelNum;
    public UISprite spriteAward;

    public GameObject[] selobj;

    /// <summary>
    /// Whether this slot holds the earned award; CallBack180 reads it to decide on the highlight.
    /// </summary>
    private bool mbSel;

    private TweenRotation mTween; 
    private TweenScale mTweenScale; 
    private AwardInfoField mtab;      

    void Awake () {
        mTween = gameObject.GetComponent<TweenRotation>();
        mTweenScale = gameObject.GetComponent<TweenScale>();
        UIEventListener.Get(spriteAward.gameObject).onClick += OnClkTip;
    }
	
	

    public void SetSelect(bool abSel) {
        mbSel = abSel;
        RefreshAwardInfo(abSel);

        // First half of the flip: 0 to 90 degrees, where the card is edge-on and the face can
        // change unseen.
        mTween.onFinished += CallBack90;

        mTween.from = Vector3.zero;
        mTween.to = new Vector3(0,90f,0);

        mTween.Play(true);
        // Disabling the collider stops the same slot from being flipped again by a click.
        gameObject.GetComponent<BoxCollider>().enabled = false;
        spriteIcon.gameObject.SetActive(false);
    }

    void CallBack90(UITweener t) {
        spriteAward.gameObject.SetActive(true);
        labelNum.gameObject.SetActive(true);
        // Handlers are swapped so each one fires once per flip; Reset rewinds the tween so the
        // second half runs from 90 back to 0.
        mTween.onFinished -= CallBack90;
        mTween.onFinished += CallBack180;
        mTween.from = new Vector3(0, 90f, 0);
        mTween.to = new Vector3(0, 0, 0);

        mTween.Reset();
        mTween.Play(true);
    }

    void CallBack180(UITweener t) {
        mTween.onFinished -= CallBack180;
        if (mbSel) {
            mTweenScale.Play(true);
            for (int i = 0; i < selobj.Length; i++) {
                selobj[i].SetActive(true);
            }

        }
    }

    void OnClkTip(GameObject obj) {
        if(mtab.miAwardType==2){
            ItemToolTip.ShowToolTip(mtab.miType);
        }
        else if(mtab.miAwardType==1){
            EquipToolTip.ShowToolTip(mtab.miType);
        }
        else if (mtab.miAwardType == 0) {
            ItemToolTip.ShowCurrencyTip(mtab.miType, mtab.miNum);
        }
    }


    void RefreshAwardInfo(bool abSel) {
        
        if (abSel) {
            //选中
            int aId = RandAwardMgr.GetAward();
            mtab = Table<AwardInfoField>.GetField(aId);
        }
        else {
            //没选中
            int randAwardId = RandAwardMgr.GetRandAward();
            mtab = Table<AwardInfoField>.GetField(randAwardId);
        }
        string mAwardAtalsName=string.Empty;
        string mImageName = string.Empty;
        // Type 0 is a currency, 1 equipment, 2 an item; the same codes pick the tooltip in
        // OnClkTip. Any other type leaves both names empty.
        if (mtab.miAwardType == 0) {
            mAwardAtalsName = CurrencyField.GetMoneyIconAssetPath(false, mtab.miType);
            mImageName = CurrencyField.GetMoneyIconImgName(false, mtab.miType) ; 
        } else if (mtab.miAwardType == 1) {
            EquipField tab = Table<EquipField>.GetField(mtab.miType);
            mAwardAtalsName = tab.mEquipAltasName;
            mImageName = tab.mImageName;
        }
        else if (mtab.miAwardType == 2) {
            ItemField tab = Table<ItemField>.GetField(mtab.miType);
            mAwardAtalsName = tab.mItemAltasName;
            mImageName = tab.mImageName;
        }
        UIResHelper.SetSpriteImg(spriteAward, mAwardAtalsName, mImageName);
        // A count of 1 or less leaves the label text as it was.
        if (mtab.miNum > 1) {
            labelNum.text = string.Empty + GameTool.FormatMoney(mtab.miNum);
        }
    }
}
