/*
 * Floating tag drawn over a mining point in the 3D scene, showing owner, battle value, stock,
 * output and state flags. Each frame it projects the point's configured world position into UI
 * space while its panel is enabled. A click opens the detail dialog, or first asks the server for
 * newer data when the cached data is older than one second. A drag pans the mining camera and
 * cancels the click that ends it. Icon setup waits for a PanelLoader callback through
 * mIsLoadFinish.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarCaptureFloatTipUI : MonoBehaviour 
{
    public UILabel uiOwnerName;
    public UILabel uiBattleValue;
    public UILabel uiStock;
    public UILabel uiPutout;
    public UISprite uiMoneyIconStock;
    public UISprite uiMoneyIconOutput;
    public GameObject uiSelfBg;
    public GameObject uiOtherBg;
    public GameObject uiProtectState;
    public GameObject uiUnProtectState;
    public GameObject uiDoubleOut;

    MiningPoint mPt = null;

    /// <summary>
    /// Set by OnDrag and consumed by the next OnClick, so releasing a drag does not open the
    /// dialog.
    /// </summary>
    bool mbDragState = false;

    /// <summary>
    /// Upward offset in UI units added after projection, placing the tag above the point.
    /// </summary>
    public int yMoveValue = 10;

    /// <summary>
    /// World position of the point, copied from its table entry in Show.
    /// </summary>
    Vector3 mModelPos = new Vector3();

    /// <summary>
    /// True when no resource load is pending. It is cleared while a PanelLoader added by LoadRes is
    /// working, and Show skips icon setup during that time.
    /// </summary>
    bool mIsLoadFinish = true;

    void Start()
    {
        // With the main UI hidden the panel starts disabled, and UpdateUITips then skips
        // positioning.
        if (!StarCaptureMainUI.IsShow)
        {
            UIPanel uiPanel = GetComponent<UIPanel>();
            uiPanel.enabled = false;
        }
    }
  
	void Update ()
	{
        UpdateUITips();
	}

    void OnClick()
    {
        if (mPt == null)
        {
            return;
        }

        if (mbDragState)
        {
            mbDragState = false;
            return;
        }

        MiningGameState.mUI.GetComponentInChildren<StarCaptureMainUI>().CloseDetails();

        uint curTime = Player.GetCurServerTime();
        // Server times are in seconds. Data more than 1 second old is refetched with request type
        // 2 and a wait indicator; fresher data opens the dialog at once with this point as its
        // argument.
        if (curTime - mPt.mLastUpdateTime > 1)
        {
            CGStarCapture cg = new CGStarCapture();
            cg.mSendType = 2;
            cg.mMiningPointID = mPt.mID;
            Player.SendMessage(cg, Player.GameSession);

            WaitUpdate.ShowWaitUpdate(Table<StrDicField>.GetField((int)STRDIC_TYPE.RequireData).mStrContent);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.StarCaptureUIDir, mPt);
        }       
    }

    void OnDrag(Vector2 delta)
    {
        MiningCamera camera = MiningGameState.mCamera.GetComponentInChildren<MiningCamera>();
        camera.OnDrag(delta);
        mbDragState = true;
    }
    
    /// <summary>
    /// Requires a prior Show call, since mPt is null until then.
    /// </summary>
    public uint GetPtID()
    {
        return mPt.mID;
    }
    
    public void Show(MiningPoint pt)
    {
        // The point is stored before the visibility check, so clicks and GetPtID work even when
        // the main UI is hidden and the rest is skipped.
        mPt = pt;

        if (!StarCaptureMainUI.IsShow)
        {
            return;
        }
        
        MiningPointField field = Table<MiningPointField>.GetField(pt.mID);
        mModelPos = field.mPos;

        if (pt.IsPlayerState() && pt.mOwnerGUID == Player.PlayerBase.muGUID)
        {
            uiSelfBg.SetActive(true);
            uiOtherBg.SetActive(false);
        }
        else
        {
            uiSelfBg.SetActive(false);
            uiOtherBg.SetActive(true);
        }

        if (pt.IsProtected())
        {
            uiProtectState.SetActive(true);
            uiUnProtectState.SetActive(false);
        }
        else
        {
            uiProtectState.SetActive(false);
            uiUnProtectState.SetActive(true);
        }

        uiOwnerName.text = pt.GetOwnerName();
        uiBattleValue.text = "" + pt.GetOwnerBattleValue();

        if (pt.IsPlayerState())
        {
            uiStock.text = "" + pt.mStock;
        }
        else
        {
            uiStock.text = "" + Table<StrDicField>.GetField((int)STRDIC_TYPE.MingPointMonsterStock).mStrContent;
        }

        if (pt.mDoubleOut)
        {
            uiDoubleOut.SetActive(true);
        }
        else
        {
            uiDoubleOut.SetActive(false);
        }

        if (mIsLoadFinish)
        {
            MiningPointOut outPt = null;
            // Takes the first enumerated output entry, then stops.
            foreach (KeyValuePair<uint, MiningPointOut> p in field.mOut)
            {
                outPt = p.Value;
                break;
            }

            CurrencyField curField = Table<CurrencyField>.GetField((int)outPt.mOutType);

            uiMoneyIconStock.gameObject.AddComponent<SpriteLoader>();
            uiMoneyIconStock.gameObject.GetComponent<SpriteLoader>().atlasPath = curField.mStrAtlas;
            uiMoneyIconStock.gameObject.GetComponent<SpriteLoader>().spriteName = curField.mStrSpriteName;

            uiMoneyIconOutput.gameObject.AddComponent<SpriteLoader>();
            uiMoneyIconOutput.gameObject.GetComponent<SpriteLoader>().atlasPath = curField.mStrAtlas;
            uiMoneyIconOutput.gameObject.GetComponent<SpriteLoader>().spriteName = curField.mStrSpriteName;

            if (StarCaptureMainUI.IsShow)
            {
                // The first call adds a PanelLoader and clears mIsLoadFinish. Later Show calls
                // skip the icon block until OnResLoad sets it back.
                LoadRes();
            }
        }

        uiPutout.text = "" + pt.mOutputPercent;
    }

    void UpdateUITips()
    {
        if (mPt == null)
        {
            return;
        }

        if (!gameObject.GetComponent<UIPanel>().enabled)
        {
            return;
        }

        Vector3 v = GameTool.GetUI2DPosByWorld3DPos(mModelPos, 0, 0);
        // Fixed depth of 200, with the vertical offset applied after projection.
        v.z = 200;

        v.y += yMoveValue;

        // The transform is only written when the computed position differs from the current one.
        if (v == gameObject.transform.localPosition)
        {
            return;
        }
        gameObject.transform.localPosition = v;
    }

    void LoadRes()
    {
        if (gameObject.GetComponent<PanelLoader>() == null)
        {
            gameObject.AddComponent<PanelLoader>();
            mIsLoadFinish = false;
            gameObject.GetComponent<PanelLoader>().onCallback = OnResLoad;
        }
    }

    void OnResLoad()
    {
        mIsLoadFinish = true;
    }
}
