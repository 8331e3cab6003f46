/*
 * Shows one stage card. SetInfo stores the stage ID, draws the card as locked, and fills its image
 * and name when FubenMgr reports the stage open. An open stage older than the newest story stage
 * shows unlocked at once. Otherwise the Rotation tween flips the card, swapping to the unlocked
 * face at 90 degrees. Clicking an open card hides the entry screen and opens the story stage UI
 * for this stage.
 */
using UnityEngine;

public class StoryStageEnterUI_Template : MonoBehaviour {
    public GameObject objLock;
    public GameObject objUnlock;
    public UISprite spriteImg;
    public UILabel labelName;

    public GameObject Rotation;
    private TweenRotation mTween;

    private int miFubenID = -1;

    public void SetInfo(int aiFubenID,int aiDeployID) {
        miFubenID = aiFubenID;
        RefreshUI();
        if (IsOpen()) {

            int fubenId = FubenMgr.GetNewestStoryFubenMapID();
            int id;
            int iid;
            FubenMgr.GetFubenIDAndStageIDByMapID(fubenId, out id, out iid);
            // id is the stage ID of the newest story map, so only the newest open stage or a later
            // one plays the unlock flip.
            if (id > miFubenID) {
                objLock.SetActive(false);
                objUnlock.SetActive(true);
            }
            else {
                mTween.onFinished += CallBack90;

                mTween.from = Vector3.zero;
                mTween.to = new Vector3(0, 90f, 0);

                mTween.Play(true);
            }
        }
    }

    private void Awake() {
        // SetInfo needs this tween, so Awake must run first; StoryStageEnterUI activates each
        // clone before calling SetInfo.
        mTween = Rotation.GetComponent<TweenRotation>();
    }

    // Use this for initialization
    void Start () {

    }

    void OnEnable() {
       
    }

    void RefreshUI() {
        objLock.SetActive(true);
        objUnlock.SetActive(false);
        if (IsOpen()) {
            StageEnterField fld = Table<StageEnterField>.GetField(miFubenID);
            UIResHelper.SetSpriteImg(spriteImg, fld.mstrImgSet, fld.mstrImg);
            labelName.text = fld.mstrFubenName;
        }
    }

    bool IsOpen() {
        return FubenMgr.IsOpen(miFubenID);
    }

    void OnClick() {
        if (!IsOpen()) {//锁定
            return;
        }
        //进入副本
        UIMgr.GetInstence().HideUI(PathConfig.StoryStageEnterUI);
        UIMgr.GetInstence().ShowUI(PathConfig.StoryStageUI, miFubenID);
    }

    void CallBack90(UITweener t) {
        objLock.SetActive(false);
        objUnlock.SetActive(true);

        // The handler swap makes CallBack90 fire once; Reset rewinds the tween so the second half
        // turns from 90 back to 0.
        mTween.onFinished -= CallBack90;
        mTween.onFinished += CallBack180;
        mTween.from = new Vector3(0, 90f, 0);
        mTween.to = new Vector3(0, 0, 0);

        mTween.Reset();
        mTween.Play(true);

        UIResHelper.LoadSpriteRes(PathConfig.StoryStageEnterUI);
    }

    void CallBack180(UITweener t) {
        mTween.onFinished -= CallBack180;
    }
}
