/*
 * Drives a boss-stage panel: each time it is enabled it reads a deploy ID from UI argument 0,
 * takes the first StageEnterField row with that deploy ID, then the first FubenConfigField row for
 * that fuben, and from them fills the model view, star-award button, money awards and day/week
 * counters. The enter and award buttons reuse the IDs cached by that lookup. Awake must run before
 * any refresh, because it captures the week/day label prefixes and wires every button.
 */
using UnityEngine;

public class BossStageUI : MonoBehaviour
{
    public GameObject objBtnExit;
    public GameObject objBtnEnter;
    public GameObject objBtnInfo;
    public GameObject objBtnRester;                    //挑战按钮
    public UIModelLoader scriptUIModel;    
    public GameObject objPanelInfo;
    public UILabel labelStart;
    public UIImageButton imgBtnAward;
    public TweenScale mTweenScript;
    public UISprite[] objAwardMoneyImg;
    public UILabel[] objAwardMoneyNum;
    public UILabel labelWeek;
    public UILabel labelDay;
    public UILabel labelDes;

    /// <summary>
    /// These IDs start at -1 and are only written when a matching table row is found, so a lookup
    /// that matches nothing keeps the values from an earlier enable.
    /// </summary>
    private int miFubenID = -1;
    int miStageID = -1;
    int TransferID = -1;
    int miDeployID = -1;
    private string msWeekPrefix;
    private string msDayPrefix;
    void Awake()
    {       
        msWeekPrefix = labelWeek.text;
        msDayPrefix = labelDay.text;
        UIEventListener.Get(objBtnExit).onClick += OnClkBtnExit;
        UIEventListener.Get(objBtnInfo).onClick += OnClkBtnInfo;
        UIEventListener.Get(objBtnEnter).onClick += OnClkBtnEnter;
        // The challenge button shares the enter handler, so both go through the same FubenMgr
        // entry check.
        UIEventListener.Get(objBtnRester).onClick += OnClkBtnEnter;  //挑战
        UIEventListener.Get(imgBtnAward.gameObject).onClick += OnClkAward;
        
    }
    void OnEnable()
    {
        // The argument is read as uint and cast to int before it is compared with each row's
        // miDeployID.
        miDeployID = (int)UIMgr.GetInstence().GetUIArg<uint>(PathConfig.BossStageUI, 0);//个人副本0
        RefreshUI();
    }
    void OnClkBtnExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.BossStageUI);
    }
    void OnClkBtnInfo(GameObject obj)
    {        
        objPanelInfo.SetActive(true);
        
        objPanelInfo.GetComponent<FubenInfo>().SetFubenID(miFubenID);
        // Sprite resources under this panel are loaded after the info panel has been activated and
        // filled.
        UIResHelper.LoadSpriteRes(gameObject);
    }
    void OnClkBtnEnter(GameObject obj)
    {

        // When FubenMgr refuses entry, StageBuffUI is not opened; on success it gets fuben, stage
        // and transfer IDs in that order.
        if (!FubenMgr.CheckCanEnterFuben(miFubenID, miStageID, TransferID))
        {
            return;
        }
        UIMgr.GetInstence().ShowUI(PathConfig.StageBuffUI, new object[] { miFubenID, miStageID, TransferID });
    }
    void OnClkAward(GameObject obj)
    {
        FubenMgr.SendGetAwardMsg(miFubenID);
        // Redraws from whatever star and claim state FubenMgr reports right after the send.
        RefreshAward();
    }
    void RefreshAward()
    {
        int curStarCount;       //当前获得的星数
        int totalStarCount;     //总星数
        bool bHaveGetAward;         //是否获得了奖励
        FubenMgr.GetFubenStarInfo(miFubenID, out curStarCount, out totalStarCount, out bHaveGetAward);

        labelStart.text = "" + curStarCount + "/" + totalStarCount;

        // Once the award is claimed, both the tweened object and the star label are hidden.
        mTweenScript.gameObject.SetActive(!bHaveGetAward);
        labelStart.gameObject.SetActive(!bHaveGetAward);

        // The button is only active when every star is earned and the award is unclaimed: 3/3
        // unclaimed enables it, while 2/3, or 3/3 already claimed, greys it and resets the tween
        // to its from scale.
        if(curStarCount < totalStarCount || bHaveGetAward)
        {
            GameTool.SetImgGray(imgBtnAward.target, true);
            mTweenScript.gameObject.transform.localScale = mTweenScript.from;
            imgBtnAward.Enable(false);
            mTweenScript.enabled = false;       //置否动效
        }
        else
        {
            GameTool.SetImgGray(imgBtnAward.target, false);
            imgBtnAward.Enable(true);
            mTweenScript.gameObject.SetActive(true);
            mTweenScript.enabled = true;        //打开动效
            mTweenScript.Play(true);
        }
    }

    private void RefreshFubenInfo()
    {
        StageEnterField enterData = Table<StageEnterField>.GetField(miFubenID);
        labelDes.text = enterData.mstrDes;
        // Clearing walks objAwardMoneyImg's length, so objAwardMoneyNum must be at least as long.
        for (int i = 0; i < objAwardMoneyImg.Length; i++)
        {
            objAwardMoneyImg[i].gameObject.SetActive(false);
            objAwardMoneyNum[i].text = string.Empty;
        }
        // Valid entries (type >= 0, amount > 0) are packed into slots from 0 in table order: types
        // [-1, 2, 3] with amounts [0, 100, 50] fill slot 0 with 100 and slot 1 with 50.
        int nGetCount = 0;
        for (int i = 0; i < enterData.marrMoneyType.Length; ++i)
        {
            if (enterData.marrMoneyType[i] >= 0 && enterData.marrMoney[i] > 0)
            {
                string sAtlasName = CurrencyField.GetMoneyIconAssetPath(true, enterData.marrMoneyType[i]);
                string sSprite = CurrencyField.GetMoneyIconImgName(true, enterData.marrMoneyType[i]);
                
                objAwardMoneyImg[nGetCount].gameObject.SetActive(true);
                UIResHelper.SetSpriteImg(objAwardMoneyImg[nGetCount], sAtlasName, sSprite, true);                
                objAwardMoneyNum[nGetCount].text = string.Empty + enterData.marrMoney[i];
                nGetCount++;
            }
            
        }

        int nDayTotalCount;
        int nWeekTotalCount;
        FubenMgr.GetLimitCountByFubenID(miFubenID, out nDayTotalCount, out nWeekTotalCount);
        int nCurDayRemainCount;
        int nCurWeekRemainCount;
        FubenMgr.GetCurCountInfoByFubenID(miFubenID, miStageID,out nCurDayRemainCount, out nCurWeekRemainCount);

        // The label's original text, captured in Awake, acts as the prefix; each refresh
        // replaces the counts.
        labelWeek.text = msWeekPrefix + nCurWeekRemainCount + "/" + nWeekTotalCount;
        // The day label shows used runs as total minus remaining, e.g. total 5 with 3 remaining
        // shows 2/5, while the week label shows remaining over total.
        labelDay.text = msDayPrefix + (nDayTotalCount - nCurDayRemainCount) + "/" + nDayTotalCount;

    }

    void RefreshUI()
    {
        // The first row with a matching deploy ID wins.
        foreach(StageEnterField tf in Table<StageEnterField>.GetElemAt())
        {
            if(tf.miDeployID == miDeployID)
            {
                this.miFubenID = tf.ID;
                break;
            }
        }

        // An ID of 0 or below, including the initial -1, stops the refresh before any stage data
        // is read.
        if(miFubenID <= 0)
        {
            return;
        }

        int showMonsterID = 0;  //副本配置的怪物

        foreach(FubenConfigField fs in Table<FubenConfigField>.GetElemAt())
        {
            if(fs.miFubenID == miFubenID)
            {
                this.miStageID = fs.miFubenStageID;
                this.TransferID = fs.miTransferID;
                showMonsterID = fs.miShowMonsterID;

                break;
            }
        }

        // Without a show-monster ID the model, award and info sections are all left as they were.
        if(showMonsterID <= 0)
        {
            return;
        }

        MonsterField mf = Table<MonsterField>.GetField(showMonsterID);
        scriptUIModel.gameObject.SetActive(true);
        scriptUIModel.SetUIModelPath(mf.BundleDir);

        RefreshAward();

        RefreshFubenInfo();

        UIResHelper.LoadSpriteRes(gameObject);        
    }
}
