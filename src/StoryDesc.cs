/*
 * Narration screen for a story: a portrait image plus a sequence of text lines with voice clips,
 * advanced by clicks. DoStoryEvent copies the story's dialog IDs into maStoryDesc, draws the
 * portrait and shows the first line. Each click made after the text fade has finished shows the
 * next ID. When the next slot is -1 or past the end, the click starts the StoryAlpha fades on the
 * portrait and the text. The portrait's fader then clears the text, hides the UI and calls
 * PlayFinish.
 */
using System;
using UnityEngine;

public class StoryDesc : MonoBehaviour
{
    public static StoryDesc mInstance = null;       // 单例模式
    public UILabel StoryText;                       // 剧情文字
    public AudioSource StorySound;                  // 配音控件
    public GameObject IconographPos;                // 图标立绘
    public GameObject IconographScal;               // 图标Scal
    public GameObject IconographSP;                 // 7寸
    public GameObject IconographSPA;                // 11寸

    /// <summary>
    /// DoStoryEvent writes one slot per dialog ID. A story with more IDs than this throws
    /// IndexOutOfRangeException in its copy loop.
    /// </summary>
    private int mMaxDescCount = 10;                 // 最大文本配音数量
    /// <summary>
    /// A value of -1 marks an empty slot and ends the sequence.
    /// </summary>
    private int[] maStoryDesc;                      // 文本和配音的顺序
    private int mCurDescIndex;                      // 当前配音和文本索引
    private UISprite mIconographBGPreb;             // 图标背景
    private bool mIsClose;                          // 点击关闭
    private bool mIsDealyStory;                     // 如果延长播放剧情为真

    void Awake()
    {
        maStoryDesc = new int[mMaxDescCount];
        for (int i = 0; i < mMaxDescCount; i++)
        {
            // All slots start at -1, so unused entries read as the end of the story.
            maStoryDesc[i] = -1;
        }
        //初始化对话
        StoryText.alpha = 0;
    }

    void Start()
    {
        mInstance = this;
        if (GameState.Current.GetName() == "Story")
        {
            Curtain.HideCurtain();
        }
        DoStoryEvent(StoryManager.mCurStoryID, false);
    }
   
    void OnClick()
    {
        //点击关闭过
        if (mIsClose)
        {
            return;
        }

        //当前文本还在播放中
        TweenAlpha IsPlay = StoryText.GetComponent<TweenAlpha>();
        // Clicks are ignored while the line's TweenAlpha has not yet reached full opacity.
        if (IsPlay && IsPlay.alpha < 1)
        {
            return;
        }

        // Example: with IDs {5, 6}, the buffer holds 5, 6, -1 and so on. DoStoryEvent shows 5 and
        // sets the index to 1. The first click shows 6 and moves the index to 2. The next click
        // finds -1 and closes the screen.
        if (mCurDescIndex >= mMaxDescCount || maStoryDesc[mCurDescIndex] == -1)
        {
            mCurDescIndex = 0;

            //停止播放声音
            StorySound.Stop();

            //终结剧情播放
            for (int i = 0; i < mMaxDescCount; i++)
            {
                maStoryDesc[i] = -1;
            }
            mIsClose = true;
            // mIconographBGPreb is assigned only by DrawStoryImage for types 1 to 4, and its
            // object must carry a StoryAlpha.
            mIconographBGPreb.GetComponent<StoryAlpha>().Alpha();
            StoryText.GetComponent<StoryAlpha>().Alpha();
        }
        else
        {
            // 清空剧情
            DestoryStoryText();

            // 重新生成文本
            DrawStoryText(maStoryDesc[mCurDescIndex]);
            mCurDescIndex++;
        }

    }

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
        // Slots beyond the new story's IDs keep their earlier values, which are -1 after Awake or
        // after a close.
        for (int i = 0; i < field.maDialogID.Length; i++)
        {
            maStoryDesc[i] = field.maDialogID[i];
        }

        // 生成立绘
        DrawStoryImage(field.mImageName, field.mIconographType);

        // 生成文本
        DrawStoryText(maStoryDesc[mCurDescIndex]);
        mCurDescIndex++;

        mIsDealyStory = isdelay;

        // A PanelLoader component is added on every call.
        this.gameObject.AddComponent<PanelLoader>();
    }

    /// <summary>
    /// 加载立绘图片
    /// </summary>
    /// <param name="strName">立绘图片名</param>
    /// <param name="nType">立绘坐标类型</param>
    public void DrawStoryImage(string strName, int nType)
    {
        // strName holds an atlas path and a sprite name separated by a colon: "A:B" gives
        // atlasPath "A" and spriteName "B". Without a colon, strPath[1] throws.
        string[] strPath = strName.Split(':');
        // Types 1 to 4 each select one of four preset portrait objects. Any other type shows no
        // portrait and leaves mIconographBGPreb unchanged.
        if (nType == 1)
        {
            IconographSP.SetActive(true);
            IconographSP.AddComponent<SpriteLoader>();
            IconographSP.GetComponent<SpriteLoader>().atlasPath = strPath[0];
            IconographSP.GetComponent<SpriteLoader>().spriteName = strPath[1];
            mIconographBGPreb = IconographSP.GetComponent<UISprite>();
        }
        //SP寸版加载
        else if (nType == 2)
        {
            IconographSPA.SetActive(true);
            IconographSPA.AddComponent<SpriteLoader>();
            IconographSPA.GetComponent<SpriteLoader>().atlasPath = strPath[0];
            IconographSPA.GetComponent<SpriteLoader>().spriteName = strPath[1];
            mIconographBGPreb = IconographSPA.GetComponent<UISprite>();
        }
        else if (nType == 3)
        {
            IconographPos.SetActive(true);
            IconographPos.AddComponent<SpriteLoader>();
            IconographPos.GetComponent<SpriteLoader>().atlasPath = strPath[0];
            IconographPos.GetComponent<SpriteLoader>().spriteName = strPath[1];
            mIconographBGPreb = IconographPos.GetComponent<UISprite>();
        }
        else if (nType == 4)
        {
            IconographScal.SetActive(true);
            IconographScal.AddComponent<SpriteLoader>();
            IconographScal.GetComponent<SpriteLoader>().atlasPath = strPath[0];
            IconographScal.GetComponent<SpriteLoader>().spriteName = strPath[1];
            mIconographBGPreb = IconographScal.GetComponent<UISprite>();
        }
    }

    //销毁剧情文本
    public void DestoryStoryText()
    {
        StoryText.text = string.Empty;
        StoryText.alpha = 0;
    }

    // 根据ID生成文本
    public void DrawStoryText(int nDescID)
    {
        // 查询文本
        StoryDescField field = Table<StoryDescField>.GetField(nDescID);
        if (field == null)
            return;

        // 更改文本缩放
        if (field.mScalX != -1 && field.mScalY != -1)
        {
            StoryText.gameObject.transform.localScale = new Vector3(field.mScalX, field.mScalY);
        }

        // 替换文本
        StoryText.text = field.strTextDesc;
        //生成文本动画
        StoryText.GetComponent<TweenAlpha>().Reset();
        StoryText.GetComponent<TweenAlpha>().Play(true);

        // 播放声音
        PlayStorySound(field.strvoice);
    }

    /// <summary>
    /// 播放配音
    /// </summary>
    public void PlayStorySound(string strSoundName)
    {
        // If the clip is missing, the previous clip and playback state stay as they were.
        AudioClip clip = Resources.Load(strSoundName) as AudioClip;
        if (null == clip) return;
        StorySound.clip = clip;
        StorySound.mute = false;
        StorySound.Play();
    }

    /// <summary>
    /// 销毁立绘
    /// </summary>
    public void DestoryIconographPrefab()
    {
        DestoryStoryText();
        UIMgr.GetInstence().HideUI(PathConfig.StoryUIPath);
    }
    //播放完成
    public void PlayFinish()
    {
        // mIsDealyStory tells StoryManager whether this was a delayed story. It holds the value
        // passed to DoStoryEvent, which Start passes as false.
        StoryManager.NotifyPlayFinish(mIsDealyStory);
    }

    public static void DestoryPrefab()
    {
        UIMgr.GetInstence().HideUI(PathConfig.StoryUIPath);
    }
}
