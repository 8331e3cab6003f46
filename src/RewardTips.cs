/*
 * Floating tip that lists up to three currency rewards for one reward-table row near the mouse
 * pointer. ShowRewardTips lazily builds three slots, fills them, keeps the tip inside the screen,
 * then ignores further calls until the PanelLoader it attaches reports back through onCallback.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardTips : MonoBehaviour
{
    public GameObject ParentNode;

    public GameObject Template;

    public int spacing = 100;
    private List<GameObject> mObjList = new List<GameObject>();

    public UISprite Background;
    public UILabel TipTitle;


    private Vector3 mPos;
    private Transform mTrans;
    private Vector3 mSize;
    private Camera uiCamera;
    /// <summary>
    /// Set to false while a PanelLoader is pending; ShowRewardTips ignores calls until onCallback
    /// sets it back to true.
    /// </summary>
    private bool mIsLoadFinish = true;

    void Awake()
    {
        // Caches the transform, start position and background scale; mSize, the background's
        // localScale, serves as the tip's size when clamping.
        mTrans = transform;
        mPos = mTrans.localPosition;
        mSize = Background.transform.localScale;

        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
    }
    void Start()
    {
    }


    void OnClickExitBtn(GameObject go)
    {
        gameObject.SetActive(false);
    }

    public void ShowRewardTips(int nID)
    {
        if (!mIsLoadFinish)
            return;

        CreateRewardList();
        ArenaRewardField pFile = Table<ArenaRewardField>.GetField(nID);

        TipTitle.text = pFile.mTips;

        if (pFile.mCurrency1 != -1)
        {
            mObjList[0].SetActive(true);
            mObjList[0].GetComponent<RewardCurrency>().Init(pFile.mNum1, pFile.mCurrency1);
        }
        else
        {
            // Rows hidden here are reactivated when a later row fills this slot.
            mObjList[0].SetActive(false);
        }

        if (pFile.mCurrency2 != -1)
        {
            mObjList[1].SetActive(true);
            mObjList[1].GetComponent<RewardCurrency>().Init(pFile.mNum2, pFile.mCurrency2);
        }
        else
        {
            mObjList[1].SetActive(false);
        }

        if (pFile.mCurrency3 != -1)
        {
            mObjList[2].SetActive(true);
            mObjList[2].GetComponent<RewardCurrency>().Init(pFile.mNum3, pFile.mCurrency3);
        }
        else
        {
            mObjList[2].SetActive(false);
        }

        UpToolTipPos();

		mIsLoadFinish = false;
		// A new PanelLoader is added each time a tip is shown, and its callback reopens the guard.
		PanelLoader lPanelLoader = gameObject.AddComponent<PanelLoader>();
		lPanelLoader.onCallback = onCallback;
    }


    public void UpToolTipPos()
    {
        if (uiCamera != null)
        {
            mPos = Input.mousePosition;
            // The mouse position becomes a 0–1 viewport coordinate, so x = 1260 on a 1280-wide
            // screen gives about 0.984.
            mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
            mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

            float val = (uiCamera.orthographicSize / mTrans.parent.lossyScale.y);
            float halfHeight = Screen.height * 0.5f / val;

            // Tip size as a viewport fraction; the tip extends right and down from its anchor, so
            // x is capped at 1 - minRect.x and y is kept at least minRect.y.
            Vector2 minRect = new Vector2(halfHeight * mSize.x / Screen.width, halfHeight * mSize.y / Screen.height);

            mPos.x = Mathf.Min(mPos.x, 1 - minRect.x);
            mPos.y = Mathf.Max(mPos.y, minRect.y);

            mTrans.position = uiCamera.ViewportToWorldPoint(mPos);

            mPos = mTrans.localPosition;
            // Local coordinates are rounded to whole units, and z is set to -100.
            mPos.x = Mathf.Round(mPos.x);
            mPos.y = Mathf.Round(mPos.y);
            mPos.z = -100;

            mTrans.localPosition = mPos;

        }
        else
        {
            // Without a UI camera, mPos is clamped in screen pixels and then shifted so the screen
            // centre becomes the origin.
            if (mPos.x + mSize.x > Screen.width)
            {
                mPos.x = Screen.width - mSize.x;
            }

            if (mPos.y - mSize.y < 0f)
            {
                mPos.y = mSize.y;
            }

            mPos.x -= Screen.width * 0.5f;
            mPos.y -= Screen.height * 0.5f;
        }
    }


    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void CreateRewardList()
    {
        // The slots are created once and reused by later calls.
        if (mObjList.Count == 0)
        {
            for (int i = 0; i < 3; ++i)
            {
                GameObject item = NGUITools.AddChild(ParentNode, Template);
                item.SetActive(true);
				Transform trans = item.transform;

                trans.localPosition = new Vector3(0, -i * spacing, Template.transform.localPosition.z);
                mObjList.Add(item);
            }
        }
    }

	void onCallback()
	{
		mIsLoadFinish = true;
	}

}
