/*
 * Plays a story cutscene. Start registers this component as the static instance, looks up the
 * current story's StoryField, and spawns a StoryObjeLoader that is given the animation path and a
 * reference back to this component. Once mPrefabsObj is set, Update watches its default clip. On
 * the frame that would reach the clip's length, it reports completion to StoryManager, destroys
 * the prefab and hides this UI. The static Stop, Play and DestoryPrefab methods act on the current
 * instance.
 */
using UnityEngine;

public class StoryAnimation : MonoBehaviour
{

    public static StoryAnimation mInstance = null;

    public Camera GameCamera;
    //模型相机坐标
    public int LookX;
    public int LookY;
    public int LookZ;
    //剧情片段
    public GameObject mPrefabsObj;
    void Awake()
    {
        if (GameCamera)
        {
            GameCamera.transform.localPosition = new Vector3(LookX, LookY, LookZ);
        }
    }
    //剧情树中根据ID生成当前需要播放的剧情信息
    void Start()
    {
        mInstance = this;
        DoStoryEvent(StoryManager.mCurStoryID);
    }

    void OnDestroy()
    {
        DestoryAnimation();
    }

    void Update()
    {
        if (null != mPrefabsObj)
        {
            string animName = mPrefabsObj.animation.clip.name;
            AnimationState curAni = mPrefabsObj.animation[animName];
            // Example: time 2.95 plus delta 0.06 gives 3.01, which is at least a length of 3. So
            // completion fires on the last frame before the clip would reach its end.
            if (curAni.time + Time.deltaTime >= curAni.length)
            {
                NotifyPlayFinish();
            }
        }
    }

    /// <summary>
    /// 查找剧情表中的表项
    /// </summary>
    /// <param name="nStoryID">剧情树中的编号</param>
    public void DoStoryEvent(int nStoryID)
    {
        //根据关卡ID定位 到要表演的剧情编号
        StoryField field = Table<StoryField>.GetField(nStoryID);
        if (field == null)
        {
            return;
        }

        //开始播放剧情动画
        LaodAnimation(field.mAimationName);

        //设置剧情延长播放
        if (field.mDelayType == 1)
        {
            // Delay type 1 schedules StoryManager's delayed story after mDelayTime seconds,
            // independent of when the animation ends.
            Invoke("ProcessDelayStory", field.mDelayTime);
        }
    }

    void ProcessDelayStory()
    {
        StoryManager.PlayDelayStory();
    }
    //暂停播放
    public void StopStory()
    {
        string animName = mPrefabsObj.animation.clip.name;
        AnimationState curAni = mPrefabsObj.animation[animName];
        if (curAni)
        {
            // Disabling the state stops its time from advancing, so Update keeps seeing the same
            // time while the story is paused.
            curAni.enabled = false;
        }
    }

    //继续播放
    public void ContinuePlay()
    {
        if (mPrefabsObj)
        {
            mPrefabsObj.animation.Play();
        }
    }
    //剧情结束销毁
    public void DestoryAnimation()
    {
        //销毁剧情
        if (null != mPrefabsObj && mPrefabsObj.animation)
        {
            Destroy(mPrefabsObj);
            mPrefabsObj = null;
        }
    }

    //通知剧情播放结束
    public void NotifyPlayFinish()
    {
        //通知剧情播放结束
        StoryManager.NotifyPlayFinish(false);
        DestoryAnimation();
        UIMgr.GetInstence().HideUI(PathConfig.StoryAnimationPath);
        // Clearing the static instance makes the static DestoryPrefab do nothing afterwards.
        mInstance = null;
    }

    //加载剧情动画
    public void LaodAnimation(string strPath)
    {
        // The loader runs on its own new GameObject. Its Path and StoryObj are assigned right
        // after AddComponent, in the same frame.
        GameObject loadobj = new GameObject("LoadAnimation");
        loadobj.AddComponent<StoryObjeLoader>();
        loadobj.GetComponent<StoryObjeLoader>().Path = strPath;
        loadobj.GetComponent<StoryObjeLoader>().StoryObj = this;
    }

    public static void Stop()
    {
        mInstance.StopStory();
    }

    public static void Play()
    {
        mInstance.ContinuePlay();
    }

    public static void DestoryPrefab()
    {
        if (mInstance)
        {
            mInstance.DestoryAnimation();
            UIMgr.GetInstence().HideUI(PathConfig.StoryAnimationPath);
        }
    }
}
