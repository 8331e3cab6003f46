/*
 * Two-sided conversation screen. For each dialog line, a speaker portrait on the left or right
 * slides in with HeadEffect, then the text fades in. The EndObj continue marker appears after
 * AutoDialogTime seconds or on a click. DoStoryEvent fills maDialogDesc from the story's dialog
 * IDs and draws the first portrait. OnHeadMoveFinish then draws that line's text and advances
 * mCurDescIndex. When the next slot is -1 or past the end, a click starts the closing animations,
 * and StoryDialogScal later calls ProssScaleFinish and DestoryDialogPrefab. While the screen is
 * enabled, the menu input listener is held.
 */
using System;
using UnityEngine;

public class StoryDialog : MonoBehaviour
{
    public static StoryDialog mInstance = null;

    public UILabel DialogText;                  // 对话文字
    public UISprite HeadLeft;                   // 左侧头像
    public UISprite HeadRight;                  // 右侧头像
    public UISprite DialogBG;                   // 对话背景
    public UISprite BackGroundSprite;           // 背景
    public AudioSource DialogSound;             // 配音控件
    public GameObject RightObj;                 // 右侧对话框
    public GameObject LeftObj;                  // 左侧对话框
    public GameObject BackGroundDialog;         // 过场
    public GameObject EndObj;                   // 结束对话
    public TweenAlpha TextAlpha;                // Alpha控件

    public Vector3 LeftPos = new Vector3();     // 左侧文本位置
    public Vector3 RightPos = new Vector3();    // 右侧文本位置
    public Vector3 LeftEndPos = new Vector3();  // 左侧结束标志位置
    public Vector3 RightEndPos = new Vector3(); // 右侧结束标志位置
    /// <summary>
    /// Seconds after a line's text is drawn before EndObj appears by itself; Update counts this
    /// time in mCurTime.
    /// </summary>
    public float AutoDialogTime = 1f;           // 空格会话自动播放时间

    /// <summary>
    /// Capacity of maDialogDesc. A story with more dialog IDs than this throws in DoStoryEvent's
    /// copy loop.
    /// </summary>
    private int mMaxDescCount = 20;             // 文本最大数量
    private int[] maDialogDesc;                 // 文本集合
    private int mCurDescIndex;                  // 对话索引
    private bool mIsColse;                      // 点击关闭
    private bool mIsDelayStory;                 // 如果延长播放剧情为真
    /// <summary>
    /// These two flags track which side's portrait was last slid in. Clearing a side's flag makes
    /// its slide animation play again.
    /// </summary>
    private bool mIsShowLeft;                   // 左侧显示
    private bool mIsShowRight;                  // 右侧显示
    /// <summary>
    /// False while a portrait slide is running. OnClick ignores clicks until OnHeadMoveFinish sets
    /// it to true.
    /// </summary>
    private bool mIsMoveFinish;                 // 是否移动动画完成
    private float mCurTime;                     // 当前文本播放时间

    void Awake()
    {
        maDialogDesc = new int[mMaxDescCount];
        for (int i = 0; i < mMaxDescCount; i++)
        {
            maDialogDesc[i] = -1;
        }
        //重新初始化左右头像
        HeadLeft.gameObject.SetActive(false);
        HeadRight.gameObject.SetActive(false);

        //重新初始化与当前相机相匹配
        RightObj.GetComponent<UIAnchor>().uiCamera = Game.UICameraTransform.camera;
        LeftObj.GetComponent<UIAnchor>().uiCamera = Game.UICameraTransform.camera;
        BackGroundDialog.GetComponent<UIAnchor>().uiCamera = Game.UICameraTransform.camera;
    }
    void Start()
    {
        mInstance = this;

        if (GameState.Current.GetName() == "Story")
        {
            Curtain.HideCurtain();
        }
        EndObj.SetActive(false);

        //根据单场景还是多场景载入剧情
        if (StoryManager.mIsDelayStory)
        {
            DoStoryEvent(StoryManager.mDelayStoryID, true);
        }
        else
        {
            DoStoryEvent(StoryManager.mCurStoryID, false);
        }

        //淡入黑幕
        mTweenAlpha = GetComponent<TweenAlpha>();
        // The TweenAlpha on this object fades the backdrop in, and OnClick plays it back out on
        // close.
        mTweenAlpha.Play(true);
    }

    /// <summary>
    /// 停止菜单输入响应
    /// </summary>
    void OnEnable()
    {
        GameInputEx.HoldListener();
    }

    /// <summary>
    /// 恢复菜单输入响应
    /// </summary>
    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }
  
    void Update()
    {
        //文本完整性计算时间
        if (!EndObj.activeSelf)
        {
            // mCurTime is reset to 0 whenever a line's text is drawn or cleared, so EndObj appears
            // AutoDialogTime seconds after each line.
            mCurTime += Time.deltaTime;
            if (mCurTime >= AutoDialogTime)
            {
                EndObj.SetActive(true);
            }
        }

    }

    void OnClick()
    {
        //结束对话中
        if (mIsColse||!mIsMoveFinish)
        {
            return;
        }
        //点击次数超过最大值
        if (!EndObj.activeSelf)
        {
            EndObj.SetActive(true);
            return;
        }

        //结束当前对话
        if (mCurDescIndex >= mMaxDescCount || maDialogDesc[mCurDescIndex] == -1)
        {
            //剧情对话中的终结
            mCurDescIndex = 0;

            //停止播放声音
            DialogSound.Stop();

            //终结剧情播放
            for (int i = 0; i < mMaxDescCount; i++)
            {
                maDialogDesc[i] = -1;
            }

            //销毁对话
            DestoryDialogText();

            //关闭
            mIsColse = true;
            // Closing runs three animations at once: the dialog background scales through
            // StoryDialogScal, both portraits slide back and hide, and the backdrop fades out.
            DialogBG.GetComponent<StoryDialogScal>().Scale();
            HeadLeft.gameObject.GetComponent<HeadEffect>().InevrtMove();
            HeadRight.gameObject.GetComponent<HeadEffect>().InevrtMove();

            mTweenAlpha.Play(false);
        }
        //下一句对话
        else
        {
            // 清空剧情
            DestoryDialogText();

            // 重新生成头像
            DrawHeadImage(maDialogDesc[mCurDescIndex]);
            
        }

    }

    private TweenAlpha mTweenAlpha;

    /// <summary>
    /// 查找剧情表中的表项
    /// </summary>
    /// <param name="nStoryID">剧情ID</param>
    /// <param name="isdelay">是否为延长剧情</param>
    public void DoStoryEvent(int nStoryID, bool isdelay)
    {
        // 查询字段
        StoryField field = Table<StoryField>.GetField(nStoryID);
        if (field == null)
        {
            return;
        }

        // 剧情的重新初始化
        mCurDescIndex = 0;
        // Slots past the new story's IDs keep their earlier values, which are -1 after Awake or
        // after a close.
        for (int i = 0; i < field.maDialogID.Length; i++)
        {
            maDialogDesc[i] = field.maDialogID[i];
        }

        //画过场背景
        DrawDialogBTG(nStoryID);

        // 生成头像

        DrawHeadImage(maDialogDesc[mCurDescIndex]);

        mIsDelayStory = isdelay;
    }
    /// <summary>
    /// 根据ID生成头像
    /// </summary>
    public void DrawHeadImage(int nDialogID)
    {
        // 查询文本
        StoryDescField field = Table<StoryDescField>.GetField(nDialogID);
        if (field == null)
        {
            return;
        }
        //立绘是否发生变
        bool IsSetHeadImage = false;

        // 显示当前头像
        if (field.nLeft == 0)
        {
            //表示为玩家
            if (field.mIsPlayer == 1)
            {
                HeadIconField IconFiled = Table<HeadIconField>.GetField((int) Player.PlayerBase.mHeadID);
                // On the left side, only the directory part of the player's big image set path is
                // compared with the atlas name.
                string IconPath = System.IO.Path.GetDirectoryName(IconFiled.mstrBigImgSet);
                if (null == HeadLeft.atlas || HeadLeft.atlas.name != IconPath || HeadLeft.spriteName != IconFiled.mstrBigImg)
                {
                    LoadStoryHead(HeadLeft, IconFiled.mstrBigImgSet, IconFiled.mstrBigImg);
                }
                else
                {
                    IsSetHeadImage = true;
                }
            }
            //表示为NPC
            else
            {
                string Path = System.IO.Path.GetDirectoryName(field.strAtlasName);
                if (null == HeadLeft.atlas || HeadLeft.atlas.name != Path || HeadLeft.spriteName != field.strName)
                {
                LoadStoryHead(HeadLeft, field.strAtlasName, field.strName);
                // Clearing the flag makes a newly loaded NPC portrait slide in even when the left
                // side was already showing.
                mIsShowLeft = false;
                }
                else
                {
                    IsSetHeadImage = true;
                }
            }
            HeadLeft.gameObject.SetActive(true);

            //播放动画
            if (!mIsShowLeft)
            {
                mIsShowLeft = true;
                mIsShowRight = false;

                //关闭右侧播放动画
                if (HeadRight.gameObject.activeSelf)
                {
                    HeadRight.gameObject.GetComponent<HeadEffect>().movefinish = null;
                    HeadRight.gameObject.GetComponent<HeadEffect>().InevrtMove();
                }

                //播放动画
                if (HeadLeft.gameObject.activeSelf)
                {
                    HeadLeft.gameObject.GetComponent<HeadEffect>().Move();
                    HeadLeft.gameObject.GetComponent<HeadEffect>().movefinish = OnHeadMoveFinish;
                    // Clicks are blocked until this slide finishes and OnHeadMoveFinish runs.
                    mIsMoveFinish = false;
                }
            }
        }
        else
        {
            //表示为玩家
            if (field.mIsPlayer == 1)
            {
                HeadIconField IconFiled = Table<HeadIconField>.GetField((int)Player.PlayerBase.mHeadID);
                if (null == HeadRight.atlas || HeadRight.atlas.name != IconFiled.mstrBigImgSet || HeadRight.spriteName != IconFiled.mstrBigImg)
                {
                    // The right-side player portrait loads the big image name, which the check
                    // compares with.
                    LoadStoryHead(HeadRight, IconFiled.mstrBigImgSet, IconFiled.mstrBigImg);
                    mIsShowRight = false;
                }
                else
                {
                    IsSetHeadImage = true;
                }
            }
            else
            {
                // The right-side NPC check compares the full atlas path, while the left side
                // compares its directory name.
                if (null == HeadRight.atlas || HeadRight.atlas.name != field.strAtlasName || HeadRight.spriteName != field.strName)
                {
                    LoadStoryHead(HeadRight, field.strAtlasName, field.strName);
                    mIsShowRight = false;
                }
                else
                {
                    IsSetHeadImage = true;
                }
            }
            HeadRight.gameObject.SetActive(true);
           
            //播放动画
            if (!mIsShowRight)
            {
                mIsShowLeft = false;
                mIsShowRight = true;
                //关闭左侧动画播放
                if (HeadLeft.gameObject.activeSelf)
                {
                    HeadLeft.gameObject.GetComponent<HeadEffect>().movefinish = null;
                    HeadLeft.gameObject.GetComponent<HeadEffect>().InevrtMove();
                }

                if (HeadRight.gameObject.activeSelf)
                {
                    HeadRight.gameObject.GetComponent<HeadEffect>().Move();
                    HeadRight.gameObject.GetComponent<HeadEffect>().movefinish = OnHeadMoveFinish;
                    mIsMoveFinish = false;
                }
            }
        }

        if (IsSetHeadImage)
        {
            OnHeadMoveFinish();
        }
        // PanelLoader is added once and then reused for later lines.
        if (null == this.gameObject.GetComponent<PanelLoader>())
        {
            this.gameObject.AddComponent<PanelLoader>();
        }
    }

    /// <summary>
    /// 图片移动过程完成
    /// </summary>
    void OnHeadMoveFinish()
    {
        // Draws the text for the current slot and then advances, so afterwards the index points at
        // the next line not yet shown.
        DrawDialogText(maDialogDesc[mCurDescIndex]);
        mCurDescIndex++;
        mIsMoveFinish = true;
        // Restarts the auto-reveal timer for EndObj.
        mCurTime = 0f;
    }
    /// <summary>
    /// 根据ID生成文本
    /// </summary>
    public void DrawDialogText(int nDialogID)
    {
        //重新设置对话框
        if (mIsShowRight)
        {
            DialogText.transform.localPosition = new Vector3(RightPos.x, RightPos.y, RightPos.z);
            EndObj.transform.localPosition = new Vector3(RightEndPos.x, RightEndPos.y, RightEndPos.z);
        }
        else
        {
            DialogText.transform.localPosition = new Vector3(LeftPos.x, LeftPos.y, LeftPos.z);
            EndObj.transform.localPosition = new Vector3(LeftEndPos.x, LeftEndPos.y, LeftEndPos.z);
        }
        // Alpha is set to zero before the lookup, so if the row is missing, the label stays
        // invisible.
        DialogText.alpha = 0;

        // 查询文本
        StoryDescField field = Table<StoryDescField>.GetField(nDialogID);
        if (field == null)
        { 
            return; 
        }


        // 更改文件头内容
        string strTempDialogDesc = field.strTextDesc;
        // #N placeholders are replaced with the player's name; for a player named A, "Hi #N"
        // becomes "Hi A".
        strTempDialogDesc = strTempDialogDesc.Replace("#N", Player.PlayerBase.mszName);

        // 替换文本
        DialogText.text = strTempDialogDesc;
        //生成文本动画
        TextAlpha.Reset();
        TextAlpha.Play(true);
       // Hiding the marker here restarts the wait that Update and OnClick rely on.
       EndObj.SetActive(false);
    }

    /// <summary>
    /// 播放配音
    /// </summary>
    public void PlayStorySound(string strSoundName)
    {
        // If the clip is missing, the current clip and playback stay untouched.
        AudioClip clip = Resources.Load(strSoundName) as AudioClip;
        if (null == clip) return;
        DialogSound.clip = clip;
        DialogSound.mute = false;
        DialogSound.Play();
    }

    /// <summary>
    /// 销毁文本对话
    /// </summary>
    public void DestoryDialogText()
    {
        DialogText.text = string.Empty;
        EndObj.SetActive(false);
        mCurTime = 0;
    }

    //缩放动画播放完成
    public void ProssScaleFinish()
    {
        // Called by the background's StoryDialogScal when its scale-down ends. It passes along
        // whether this was the delayed story.
        StoryManager.NotifyPlayFinish(mIsDelayStory);
    }
    //销毁对话框
    public void DestoryDialogPrefab()
    {
        UIMgr.GetInstence().HideUI(PathConfig.StoryDialogPath);
    }

    /// <summary>
    /// 画背景
    /// </summary>
    public void DrawDialogBTG(int nDialogID)
    {
        // 查询字段
        StoryField fieldStory = Table<StoryField>.GetField(nDialogID);
        if (fieldStory == null)
        {
            return;
        }
    }

    /// <summary>
    /// 加载剧情头像
    /// </summary>
    public void LoadStoryHead(UISprite sprite, string strdir, string imageName)
    {
        // Each call adds another SpriteLoader to the sprite's object. Its atlas and sprite are
        // assigned right after it is added, in the same frame.
        SpriteLoader loader = sprite.gameObject.AddComponent<SpriteLoader>();
        loader.makePixel = true;
        loader.atlasPath = strdir;
        loader.spriteName = imageName;
    }

    public static void DestoryPrefab()
    {
        UIMgr.GetInstence().HideUI(PathConfig.StoryDialogPath);
    }

    void PlayTextFinish()
    {
        EndObj.SetActive(true);
    }
}
