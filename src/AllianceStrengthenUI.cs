/*
 * Hosts the three property bars and the alliance experience-pool summary. Show registers the
 * events, gives the bars types 0 to 2, and keeps the UIPanel disabled until AlliancePropDataReady
 * answers RequestPropData. Later experience changes refresh the labels. A static cooldown that the
 * bars share limits add-experience clicks, and Update counts it down each frame.
 */
using UnityEngine;

public class AllianceStrengthenUI : MonoBehaviour {

    public AllianceStrengthenBar [] bars;
    public UILabel HourTopTx;
    public UILabel CurLeftTx;
    public UILabel MyLeftProp;
    public UILabel CeilLeftTx;
    public GameObject InfoBtn;
    public GameObject InfoPanel;
    public int ExplainID;
    /// <summary>
    /// Static, so every bar's ClickLock shares one cooldown. It only counts down while an
    /// instance's Update runs.
    /// </summary>
    public static float mClickPreTime = 0f;
    static bool mbShowTip = false;
    public static float mHoldTime = 1.5f;


    public void Show()
    {
        RegisterEvents();
        gameObject.SetActive(true);
        UIEventListener.Get(InfoBtn).onClick = OnInfoBtn;
        UIEventListener.Get(InfoPanel).onClick = OnInfoClick;
        // Assumes bars holds at least three entries, given types 0, 1 and 2.
        for (int i = 0; i < 3; i++ )
        {
            bars[i].SetData((byte)i);
            bars[i].gameObject.SetActive(true);
        }
        // The panel stays disabled until AlliancePropDataReady turns it back on.
        GetComponent<UIPanel>().enabled = false;
        Singleton<AlliancePropManager>.Ins.RequestPropData();
    }
    void Update()
    {
        if (mClickPreTime > 0f)
        {
            mClickPreTime -= Time.deltaTime;    
        }
    }
    void UpdateInfo()
    {
        HourTopTx.text = Singleton<AlliancePropManager>.Ins.GetExpPoolMax().ToString();
        CurLeftTx.text = Singleton<AlliancePropManager>.Ins.GetAllExpPool().ToString();
        CeilLeftTx.text = Singleton<AlliancePropManager>.Ins.GetAllExpPool().ToString() + "/" + Singleton<AlliancePropManager>.Ins.GetExpPoolCeiling().ToString();

        string strProp = string.Empty;
        // The player's own points are shown only with a nonzero alliance id and a matching member.
        // Otherwise the label is blank.
        if (Player.PlayerBase.muAllianceID > 0)
        {
            AllianceMemberBaseData member =                 AllianceManager.GetAllianceData().GetAllianceByPlayer(Player.PlayerBase.muGUID);
            if(member != null)
            {            
                strProp = member.GetPoint().ToString();
            }
        }
        MyLeftProp.text = strProp;
    }

    /// <summary>
    /// Events are removed on disable and added again each time Show is called.
    /// </summary>
    void OnDisable()
    {
        UnRegisterEvents();
    }

    void OnDestroy()
    {
        UnRegisterEvents();
    }

    void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnAlliancePropExpChange, OnAllPropChange);
        EventMgr.RegisterEvent(EventEnum.AlliancePropDataReady, AlliancePropDataReady);
    }

    void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnAlliancePropExpChange, OnAllPropChange);
        EventMgr.UnRegisterEvent(EventEnum.AlliancePropDataReady, AlliancePropDataReady);
    }

    void OnAllPropChange(EventArgEx arg)
    {
        UpdateInfo();
    }

    void AlliancePropDataReady(EventArgEx arg)
    {
        UpdateInfo();       
        GetComponent<UIPanel>().enabled = true;        
    }

    void OnInfoBtn(GameObject go)
    {
        UIMgr.GetInstence().ShowUI(PathConfig.ExplainUI, new object[] { ExplainID });
    }
    void OnInfoClick(GameObject go)
    {
        InfoPanel.SetActive(false);
    }

    /// <summary>
    /// 点击前的检测
    /// </summary>
    /// <returns>是否可以点击</returns>
    public static bool ClickLock()
    {
        // With mHoldTime 1.5, a click at 0 s returns true and starts the countdown. A click at 1 s
        // returns false, and once 1.5 s of frames have passed a click returns true again.
        // mbShowTip is flipped here but nothing else in this class reads it.
        if (mClickPreTime > 0)
        {
            if (mbShowTip)
            { 
                mbShowTip = false;
            }
            return false;
        }
        else
        {
            mbShowTip = true;
            mClickPreTime = mHoldTime;
            return true;
        }
    }

}
