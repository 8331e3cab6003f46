/*
 * Shows the player's stamina count and a countdown to the next recovery tick. Start subscribes to
 * OnPhysicalChange for the count and repeats UpdatePhysicalLeftTime every updateRepeatTime
 * seconds. While stamina is full, the countdown label is hidden.
 */
using UnityEngine;

/// <summary>
/// 玩家的体力显示控制器
/// </summary>
public class PlayerPhysicalInfo : MonoBehaviour 
{
    /// <summary>
    /// 体力数目
    /// </summary>
    public UILabel physicalNum;

    /// <summary>
    /// 体力剩余恢复时间
    /// </summary>
    public UILabel physicalTime;

    public float updateRepeatTime = 1.0f;

    void Start()
    {
        RegisterEvents();

        InvokeRepeating("UpdatePhysicalLeftTime", 0, updateRepeatTime);

        //开始检查几个相关时间值，设置界面与外部通讯
        UpdatePhysicalLeftTime();
        // The direct calls fill both labels at once instead of waiting for the first repeat.
        UpdatePhysical();
    }

    void OnDestroy()
    {
        UnRegisterEvents();
    }

    #region Event Func

    /// <summary>
    /// 刷新目前体力剩余恢复时间
    /// </summary>
    void UpdatePhysicalLeftTime()
    {
        if(PhysicalInterface.IsFull == true)
        {
            //体力满了
            UpdatePhysical();
            physicalTime.gameObject.SetActive(false);
        }
        else
        {
            //更新并获得体力，与此同时更新体力恢复相关数值
            PhysicalInterface.UpdatePhy();

            // Elapsed seconds since the last change, clamped at 0. For example, an interval of 360
            // and 75 elapsed leave 285, shown as "4:45".
            int diffSecond = (int)(Player.GetCurServerTime() - PhysicalInterface.LastChangePhyTime);
            if (diffSecond < 0)
                diffSecond = 0;

            int maxSecond = (int)GameConfigField.GetValue(GameConfigKeys.PhysicalInterval);
            int leftSec = maxSecond - diffSecond;

            // Minutes are taken mod 60, so an interval of an hour or more shows only the minute
            // part.
            int min = (leftSec / 60) % 60;
            int sec = leftSec % 60;
            string str = min + ":" + sec.ToString("D2");

            physicalTime.text = str;

            UpdatePhysical();
            physicalTime.gameObject.SetActive(true);
        }
    }

    //更新体力
    void UpdatePhysical()
    {
        physicalNum.text = Player.PlayerBase.muPhysical.ToString() + "/" + Player.PlayerBase.muPhysicalMax;
    }

    #endregion

    #region EventMgr关联

    void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnPhysicalChange, OnPhysicalChange);
    }

    void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnPhysicalChange, OnPhysicalChange);
    }

    private void OnPhysicalChange(EventArgEx arg)
    {
        UpdatePhysical();
    }

    #endregion
}
