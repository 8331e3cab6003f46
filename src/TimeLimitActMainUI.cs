/*
 * Builds the list of time-limited activity buttons. Start wires the close button and calls
 * Refresh, which clones mItem once for each activity kind that is open now and lays the clones out
 * in a row. The close button then stays inert until a PanelLoader callback arrives. The static
 * IsOpenCount runs the same open checks without building anything, adds a player-level gate read
 * from the string table, and only counts.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeLimitActMainUI : MonoBehaviour
{
    public GameObject mCloseBtn;

    public GameObject mItem;
    public float mfDifX;
    public Vector2 mHW = Vector2.zero;

    /// <summary>
    /// Order matters: each value is also the index into mBtnNameNormal, mBtnNameHover and
    /// mLableKey, and Max sizes those arrays, so a new kind must go before Max.
    /// </summary>
    public enum Type
    {
        Gambling, //摇奖
        EDLottery,//开学抽奖
        Shop, //限时折扣
        Max,
    }

    public string[] mBtnNameNormal = new string[(int)Type.Max];
    public string[] mBtnNameHover = new string[(int)Type.Max];
    public int[] mLableKey = new int[(int)Type.Max];

    /// <summary>
    /// Set to false at the end of Refresh and back to true only by LoadSucc; while it is false, the
    /// close button does nothing.
    /// </summary>
    bool mbLoadSucc = true;

    List<GameObject> mObjList = new List<GameObject>();

    /// <summary>
    /// HoldListener here is paired with RecoverListener in OnDisable, so each enable of the panel
    /// is matched by one restore when it is disabled.
    /// </summary>
    public void OnEnable()
    {
        GameInputEx.HoldListener();
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    void Start()
    {
        UIEventListener.Get(mCloseBtn).onClick = OnClickClose;

        Refresh();
    }

    void OnClickClose(GameObject obj)
    {
        if (false == mbLoadSucc)
        {
            return;
        }

        UIMgr.GetInstence().HideUI(PathConfig.TimeLimitActUI);
    }

    //刷新列表
    void Refresh()
    {
        uint uiCurTime = Player.GetCurServerTime();
        // Index i is the Type value; a closed kind is skipped with no gap left, so mObjList holds
        // only open kinds, in enum order.
        for (int i = 0; i < (int)Type.Max; ++i )
        {
            if (i == 0 )
            {
                if (false == FunOpenDateField.IsOpen(Player.PlayerBase.muWorldId, FunOpenDateField.FunType.eGambling, uiCurTime))
                {
                    continue;
                }
            }
            else if (i == 1 )
            {
				// Gambling needs only its date window, but this kind needs the server switch and
				// at least one of its two date windows (rank or lottery) open.
				if ( !ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_EDLOTTERY ) )
				{
					continue;
				}

                if (false == FunOpenDateField.IsOpen(Player.PlayerBase.muWorldId, FunOpenDateField.FunType.eEDLRank, uiCurTime)
                    && false == FunOpenDateField.IsOpen(Player.PlayerBase.muWorldId, FunOpenDateField.FunType.eEDLottery, uiCurTime))
                {
                    continue;
                }
            }
            else if (i == 2)
            {
                if (false == Singleton<TimeShopMgr>.Ins.OnSale())
                {
                    continue;
                }
            }

            GameObject newObj = NGUITools.AddChild(gameObject, mItem);
            newObj.SetActive(true);
            newObj.GetComponent<TimeLimitActChildUI>().Init((Type)i, mBtnNameNormal[i], mBtnNameHover[i], mLableKey[i]);
            mObjList.Add(newObj);
        }

        // The first clone keeps mItem's position, and clone i goes to i * (x + mHW.x + mfDifX), so
        // the start x is counted in every step; for example, x 0, width 200 and gap 10 give 0,
        // 210, 420.
        Vector3 vInitPos = mItem.transform.localPosition;
        for (int i = 0; i < mObjList.Count; i++)
        {
            if (i == 0)
            {
                mObjList[i].transform.localPosition = vInitPos;
            }
            else if (i >= 1 && i <= 3)
            {
                float temp = vInitPos.x + mHW.x + mfDifX + (vInitPos.x + mHW.x + mfDifX) * (i - 1);
                mObjList[i].transform.localPosition = new Vector3(temp, vInitPos.y, vInitPos.z);
            }
        }

        // An existing PanelLoader is reused, and its callback is the only thing that sets
        // mbLoadSucc back to true.
        if (null == gameObject.GetComponent<PanelLoader>())
        {
            gameObject.AddComponent<PanelLoader>();
        }
        gameObject.GetComponent<PanelLoader>().onCallback = LoadSucc;
        mbLoadSucc = false;
    }

    void LoadSucc()
    {
        mbLoadSucc = true;
    }

    /// <summary>
    /// Returns 0 below the required level, and int.Parse throws if that string-table entry is not a
    /// whole number; otherwise, open lottery plus a shop on sale gives 2.
    /// </summary>
    static public int IsOpenCount()
    {
        string str = StrDicField.GetStr(STRDIC_TYPE.TimeLimitActNeedLv);
        int needLv = int.Parse(str);
        if (Player.PlayerBase.muLevel < needLv)
        {
            return 0;
        }

        uint uiCurTime = Player.GetCurServerTime();
        int iCount = 0;
        for (int i = 0; i < (int)Type.Max; ++i )
        {
            if (i == 0)
            {
                if (FunOpenDateField.IsOpen(Player.PlayerBase.muWorldId, FunOpenDateField.FunType.eGambling, uiCurTime))
                {
                    ++iCount;
                }
            }
            else if (i == 1)
            {
                if ( FunOpenDateField.IsOpen(Player.PlayerBase.muWorldId, FunOpenDateField.FunType.eEDLRank, uiCurTime)
                    || FunOpenDateField.IsOpen(Player.PlayerBase.muWorldId, FunOpenDateField.FunType.eEDLottery, uiCurTime))
                {
					if ( ServerActOpen.IsOpen(ServerActOpenType.SERVER_ACTOPEN_EDLOTTERY ) )
					{
						++iCount;
					}
                }
            }
            else if (i == 2)
            {
                if (Singleton<TimeShopMgr>.Ins.OnSale())
                {
                    ++iCount;
                }
            }
        }
        return iCount;
    }
}
