/*
 * Controls one stage node on the story map. StoryStageUI creates the node and calls SetInfo right
 * away; Start later loads the monster preview (normal fubens only) and draws the node through
 * OnShow. A first selection starts the looping animation and the logo ping-pong, and reports stage
 * and transfer through the click callback. Clicking a node that is already selected fires the
 * second callback, which the stage screen wires to its enter button, and CancelSel undoes the
 * selection visuals when another node is chosen.
 */
using UnityEngine;

public class StoryStageUI_Template : MonoBehaviour {
    /// <summary>
    /// Receives the node, its stage ID and its transfer ID when the node becomes selected.
    /// </summary>
    public delegate void CallBackOnClick(GameObject obj, int aiStageID, int aiTransferID);
    public delegate void CallBackOnDBClick(GameObject obj);
    public UILabel labelText;
    public TweenRotation tweenLogo;
    public GameObject objLight;
    public GameObject objDark;
    public GameObject objSel;
    public GameObject[] objStar;
    public GameObject objLock;
    public GameObject ShipRTTObj;

    private Animation mAni;
    private CallBackOnClick mCallBackOnClick;
    private bool mbSelected;
    private CallBackOnDBClick mCallBackOnDBClick;

    private int miFubenID = -1;
    private int miStageID = -1;
    private int miTransferID = -1;

    private GameObject ShipRTT;

    private bool mIsSelect = false;     
    /// <summary>
    /// Must run before Start, since OnShow and LoadShipRTT read these IDs.
    /// </summary>
    public void SetInfo(int aiFubenID, int aiStageID, CallBackOnClick aCallBack, int aiTransferID, CallBackOnDBClick aCallBackDBClk)
    {
        miFubenID = aiFubenID;
        miStageID = aiStageID;
        mCallBackOnClick = aCallBack;
        miTransferID = aiTransferID;
        mCallBackOnDBClick = aCallBackDBClk;
    }

    public void CancelSel()
    {
        mbSelected = false;

        // A node carries one of two clip names; whichever exists stops looping, and the animation
        // is stopped.
        if (mAni["StoryStageUI_1"] != null)
        {
            mAni["StoryStageUI_1"].wrapMode = WrapMode.Once;
        }
        else if (mAni["StoryStageUI_2"] != null)
        {
            mAni["StoryStageUI_2"].wrapMode = WrapMode.Once;
        }

        mAni.Stop();

        // Switching the style to Once ends the logo's ping-pong.
        tweenLogo.style = UITweener.Style.Once;
        objSel.SetActive(false);

        if(null == ShipRTT)
        {
            mIsSelect = true;
        }
    }

    void Awake()
    {
        mAni = GetComponent<Animation>();
    }

	// Use this for initialization
	void Start () 
    {
        if (!FubenMgr.IsEliteFuben(miFubenID))
        {
            LoadShipRTT();
        }

		OnShow();
	}

    void OnDestroy()
    {
        // The preview object is destroyed together with the node.
        Destroy(ShipRTTObj);
    }

    public void OnShow() 
    {
        int iMapID = FubenMgr.GetMapIDByFubenIDAndStageID(miFubenID, miStageID);
        FubenConfigField stField = Table<FubenConfigField>.GetField(iMapID);
		
        labelText.text = string.Empty + stField.mstrStageName;

        // Open stages are lit and clickable; locked ones are dimmed and lose their collider, so
        // they ignore clicks.
        if (FubenMgr.IsOpen(miFubenID, miStageID))
        {
            objLight.SetActive(true);
            objDark.SetActive(false);
            objLock.SetActive(false);
            gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            objLight.SetActive(false);
            objDark.SetActive(true);

            // Outside tower fubens, a closed stage always shows the lock. For towers the lock is
            // hidden up to the newest tower stage reached: any earlier fuben, or the same fuben
            // with a stage ID not above it.
            bool bTowerLock = true;
            FubenType iFubenType = FubenMgr.GetFubenTypeByFubenID(miFubenID);
            if(iFubenType == FubenType.FB_TOWER)
            {
                int iMapID2 = FubenMgr.GetNewestTowerFubenMapID();
                int iFubenID2, iStageID2;
                FubenMgr.GetFubenIDAndStageIDByMapID(iMapID2, out iFubenID2, out iStageID2);
                if (miFubenID < iFubenID2)
                {
                    bTowerLock = false;
                }
                else if (miFubenID == iFubenID2 && miStageID <= iStageID2)
                {
                    bTowerLock = false;
                }
            }

            objLock.SetActive(bTowerLock);
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }

        // Shows the first iCurStar stars; e.g. 2 stars with three objects turns on objStar[0] and
        // objStar[1].
        int iCurStar = FubenMgr.GetStarByFubenMapID(iMapID);
        for (int i = 0; i < objStar.Length; i++)
        {
            if (i < iCurStar)
            {
                objStar[i].SetActive(true);
            }
            else
            {
                objStar[i].SetActive(false);
            }
        }
    }

    void OnClickEvent(GameObject obj)
    {
        OnSelectFubenStage();
    }

    void OnClick()
    {
        // A first click selects the node and then also fires the double-click callback; later
        // clicks fire the callback alone.
        if (mbSelected)
        {
            OnDoubleClick();
        }
        else
        {
            OnSelectFubenStage();
            OnDoubleClick();
        }
    }
    public void OnSelectFubenStage()
    {
        // When already selected this acts as the double-click; otherwise it selects the node and
        // reports it, which is how StoryStageUI preselects a node without entering.
        if (mbSelected)
        {
            OnDoubleClick();
            return;
        }

        _OnSelect();
        mCallBackOnClick(gameObject, miStageID, miTransferID);
    }

    private void OnDoubleClick()
    {
        if (null != mCallBackOnDBClick)
        {
            mCallBackOnDBClick(null);
        }
    }

    private void _OnSelect()
    {
        mbSelected = true;

        if (mAni["StoryStageUI_1"] != null)
        {
            mAni["StoryStageUI_1"].wrapMode = WrapMode.Loop;
        }
        else if (mAni["StoryStageUI_2"] != null)
        {
            mAni["StoryStageUI_2"].wrapMode = WrapMode.Loop;
        }

        mAni.Play();
        
        tweenLogo.style = UITweener.Style.PingPong;
        tweenLogo.Play(true);
        objSel.SetActive(true);

        if(null == ShipRTT)
        {
            mIsSelect = true;
        }
    }

    private void LoadShipRTT()
    {
        // Loads the monster model named by the stage's miShowMonsterID into ShipRTTObj, at this
        // node's scale.
        int iMapID = FubenMgr.GetMapIDByFubenIDAndStageID(miFubenID, miStageID);
        FubenConfigField stField = Table<FubenConfigField>.GetField(iMapID);

        MonsterField monsterField = Table<MonsterField>.GetField(stField.miShowMonsterID);
        ShipRTTObj.SetActive(true);
        ShipRTTObj.GetComponent<UIModelLoader>().Scal = this.gameObject.transform.localScale;
        ShipRTTObj.GetComponent<UIModelLoader>().SetUIModelPath(monsterField.BundleDir, ShipRTTCallback);
    }
    private void ShipRTTCallback(GameObject go)
    {
        ShipRTT = go;
        if (mIsSelect)
        {
            mIsSelect = false;
        }

    }


}
