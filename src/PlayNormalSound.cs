/*
 * Lets the rest of the game reach sound clips assigned in the inspector through static fields.
 * Awake copies every inspector clip and array into its static twin, stores this object's
 * AudioSource as sui_AudioSource, and hands the button-click clips to UIButtonSound. The statics
 * stay null until an instance has woken. Each later instance's Awake overwrites them, so the last
 * one to wake wins.
 */
using UnityEngine;

public class PlayNormalSound : MonoBehaviour
{

    /// <summary>
    /// Inspector slots; each has a static field with an s prefix that Awake fills, which lets
    /// callers without a reference to this component reach the clip.
    /// </summary>
    public AudioClip lottery_boxopen;     //开箱子
    public AudioClip lottery_boxitem;     //开箱子_装备
    public AudioClip lottery_boxcommander;//开箱子_指挥官
    public AudioClip stage_3stars;        //三颗星
    public AudioClip man_speak;           //男人说话
    public AudioClip woman_speak;         //女人说话
    public AudioClip select_Sex;          //选择性别(科技的音乐)
    public AudioClip gift_Box;            //礼包(气动录音)
    public AudioClip guider_Appear;       //侦查
    public AudioClip tip_Pushmsg;         //Pushmsg_各提示框确认
    public AudioClip mail_Send;           //邮件发送
    public AudioClip mail_Recv;           //邮件接收
    public AudioClip star_Research;       //星球研究
    public AudioClip res_pickup;          //工业园_收集资源
    public AudioClip player_Levelup;      //侦查_侦查升级
    public AudioClip mission_Reward;      //每日每周目标
    public AudioClip any_Reward;          //制造船只_制造界面点击
    public AudioClip tech_Levelup;        //武器/防护/舰队_升级界面点击
    public AudioClip magic_Levelup;       //魔法_学习/升级魔法
    public AudioClip magic_LevelupFailed; //魔法_学习/升级魔法失败
    public AudioClip magic_AddTo;         //魔法_放置技能
    public AudioClip sail_TransBegin;     //跳跃_跳跃开始
    public AudioClip sail_TransEnd;       //跳跃_跳跃结束
    public AudioClip make_Ship;           //制造船只，普通战船建造
    public AudioClip makeship_Speed;      //制造船只 加速
    public AudioClip building_Move;       //建筑移动
    public AudioClip building_Levelup;    //建筑/升级
    public AudioClip building_LevelupDone;//建筑升级完成

    public AudioClip building_GainRes1;   //建筑获得合金 （燃料、普通货物）
    public AudioClip building_GainRes2;   //建筑获得 金晶
    public AudioClip building_GainRes3;   //建筑获得 科技积分
    public AudioClip building_GainShip;   //建筑获得 战船
    public AudioClip building_GainMission;//建筑获得 每周每月任务


    /// <summary>
    /// Awake shares this array reference with sbuilding_TouchAry rather than copying it, so a
    /// change to an element shows through both.
    /// </summary>
    public AudioClip[] building_TouchAry;//每个建筑物的点击音


    /// <summary>
    /// Goes to UIButtonSound.audioClips in Awake instead of to a static field of this class.
    /// </summary>
    public AudioClip[] ui_ControlAry;//普通按键 1，2，3，4，5

    public AudioClip flightwin;
    public AudioClip flightfaile;


    /// <summary>
    /// Static twins of the inspector clips; each holds null until Awake assigns it.
    /// </summary>
    public static AudioClip slottery_boxitem;
    public static AudioClip slottery_boxcommander;
    public static AudioClip sstage_3stars;
    public static AudioClip sman_speak;
    public static AudioClip swoman_speak;
    public static AudioClip sselect_Sex;
    public static AudioClip sgift_Box;
    public static AudioClip sguider_Appear;
    public static AudioClip stip_Pushmsg;
    public static AudioClip smail_Send;
    public static AudioClip smail_Recv;
    public static AudioClip sstar_Research;
    public static AudioClip sres_pickup;
    public static AudioClip splayer_Levelup;
    public static AudioClip smission_Reward;
    public static AudioClip sany_Reward;
    public static AudioClip stech_Levelup;
    public static AudioClip smagic_Levelup;
    public static AudioClip smagic_LevelupFailed;
    public static AudioClip smagic_AddTo;
    public static AudioClip ssail_TransBegin;
    public static AudioClip ssail_TransEnd;
    public static AudioClip smake_Ship;
    public static AudioClip smakeship_Speed;
    public static AudioClip sbuilding_Move;
    public static AudioClip sbuilding_Levelup;
    public static AudioClip sbuilding_LevelupDone;
    public static AudioClip sbuilding_GainRes1;
    public static AudioClip sbuilding_GainRes2;
    public static AudioClip sbuilding_GainRes3;
    public static AudioClip sbuilding_GainShip;
    public static AudioClip sbuilding_GainMission;
    public static AudioClip[] sbuilding_TouchAry;
    /// <summary>
    /// The AudioSource on this GameObject, read through the component's legacy audio property; null
    /// if the object has none.
    /// </summary>
    public static AudioSource sui_AudioSource;

    public static AudioClip sflightwin;
    public static AudioClip sflightfaile;


    
    /// <summary>
    /// Set to null explicitly here; like the other statics, it holds a clip only after Awake.
    /// </summary>
    public static AudioClip slottery_boxopen = null;     //开箱子

    void Awake()
    {
        slottery_boxopen = lottery_boxopen;     //开箱子
        slottery_boxitem = lottery_boxitem;     //开箱子_装备
        slottery_boxcommander = lottery_boxcommander;//开箱子_指挥官
        sstage_3stars = stage_3stars;        //三颗星
        sman_speak = man_speak;           //男人说话
        swoman_speak = woman_speak;         //女人说话
        sselect_Sex = select_Sex;          //选择性别(科技的音乐)
        sgift_Box = gift_Box;            //礼包(气动录音)
        sguider_Appear = guider_Appear;       //侦查
        stip_Pushmsg = tip_Pushmsg;         //Pushmsg_各提示框确认
        smail_Send = mail_Send;           //邮件发送
        smail_Recv = mail_Recv;           //邮件接收
        sstar_Research = star_Research;       //星球研究
        sres_pickup = res_pickup;          //工业园_收集资源
        splayer_Levelup = player_Levelup;      //侦查_侦查升级
        smission_Reward = mission_Reward;      //每日每周目标
        sany_Reward = any_Reward;          //制造船只_制造界面点击
        stech_Levelup = tech_Levelup;        //武器/防护/舰队_升级界面点击
        smagic_Levelup = magic_Levelup;       //魔法_学习/升级魔法
        smagic_LevelupFailed = magic_LevelupFailed; //魔法_学习/升级魔法失败
        smagic_AddTo = magic_AddTo;         //魔法_放置技能
        ssail_TransBegin = sail_TransBegin;     //跳跃_跳跃开始
        ssail_TransEnd = sail_TransEnd;       //跳跃_跳跃结束
        smake_Ship = make_Ship;           //制造船只，普通战船建造
        smakeship_Speed = makeship_Speed;      //制造船只 加速
        sbuilding_Move = building_Move;       //建筑移动
        sbuilding_Levelup = building_Levelup;    //建筑/升级
        sbuilding_LevelupDone = building_LevelupDone;//建筑升级完成
        
        sbuilding_GainRes1 = building_GainRes1;   //建筑获得合金 （燃料、普通货物）
        sbuilding_GainRes2 = building_GainRes2;   //建筑获得 金晶
        sbuilding_GainRes3 = building_GainRes3;   //建筑获得 科技积分
        sbuilding_GainShip = building_GainShip;   //建筑获得 战船
        sbuilding_GainMission = building_GainMission;//建筑获得 每周每月任务

        
        sbuilding_TouchAry = building_TouchAry;//每个建筑物的点击音

        
        // Other code reaches this GameObject's AudioSource through sui_AudioSource.
        sui_AudioSource = audio;

        sflightwin = flightwin;
        sflightfaile = flightfaile; 
        // UIButtonSound receives the array reference itself, so it sees the same elements as
        // ui_ControlAry.
        UIButtonSound.audioClips = ui_ControlAry;
    }
}
