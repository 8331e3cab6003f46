/*
 * A Unity component that runs the formation screen. The static Show overloads fire the open event,
 * store the pure-formation flag and ask UIMgr to show the screen. When the screen object starts,
 * Start records itself in mSelf, waits one frame, then attaches the serialized main object and
 * caches its Formation. Later static calls such as UpdateDisposeUI and AutoDispose reach that
 * Formation through mSelf. UnLoad fires the close event, hides the screen and clears mSelf, and
 * the ship-info helpers either reuse an open tip window or open a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// 编队Main类
/// <summary>
///  @brief 编队入口
/// 		主编辑编队对象，控制打开函数—»
///   				Formation入口；
/// 
/// 			创建游戏对象—»
/// 				主编辑编队
/// 			主导航打开预置  
/// 				编队管理器；
/// 			（第一期）先进入预置，再初始化数据；
/// </summary>  
public class BattleDispose : MonoBehaviour
{
    //主编队游戏对象
    [SerializeField]
    private GameObject mBtDspMainObj;

    //编队管理对象
    private Formation mFormation;

    //纯粹的编队显示标记
    private static bool mDispose;
    /// <summary>
    /// IsShow reports true only while this flag is true, and Start resets it to false each time the
    /// screen starts.
    /// </summary>
    public static bool mbShowTip;

    //resource load state flags :0--main dispose
    private bool[] flagAry = new bool[ 1]; //第一期不能加载其他的图片，只能在编队界面上面进行；

    /// <summary>
    /// Set in Start and cleared in UnLoad; static helpers check it for null, so calls made before
    /// Start runs do nothing.
    /// </summary>
    private static  BattleDispose mSelf = null;
    IEnumerator Start()
    {
        mSelf = this;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.Euler(0, 0, 0);

        mbShowTip = false;
        // Waits one frame before InitMain, so mSelf is already set while mFormation is still null
        // during that frame.
        yield return null;

        InitMain();

        BlinkTipCollect.ToggleDeploy = false;
    }

    void OnEnable()
    {
        // Paired with RecoverListener in OnDisable, so each hold is undone when the screen is
        // disabled.
        GameInputEx.HoldListener();      
    }

    void OnDisable()
    {
        GameInputEx.RecoverListener();
    }

    void OnDestroy()
    {
        // Hides both tip windows if they are still open when the screen is destroyed.
        if (UIMgr.GetInstence().GetUIObject(PathConfig.MyShipTips) != null)
        {
            UIMgr.GetInstence().HideUI(PathConfig.MyShipTips);
        }
        if (UIMgr.GetInstence().GetUIObject(PathConfig.ShipTips) != null)
        {
            UIMgr.GetInstence().HideUI(PathConfig.ShipTips);
        }
    }

    private bool CheckLoadFlag(int i)
    {
        // With the one-element array, CheckLoadFlag(0) returns true and any other index throws
        // IndexOutOfRangeException.
        flagAry[i] = true;
        foreach (bool b in flagAry)
            if (!b)
                return false;
        return true;
    }

    private void InitMain()
    {
        //1 建立编队场景关系
        //设置编队父节点
        mBtDspMainObj.transform.parent = transform;
        // Resets the local transform after reparenting so the main object sits at this object's
        // origin with unit scale and no rotation.
        mBtDspMainObj.transform.localScale = Vector3.one;
        mBtDspMainObj.transform.localPosition = Vector3.zero;
        mBtDspMainObj.transform.localRotation = Quaternion.Euler(0, 0, 0);

        //2  对象初始化
        mFormation = mBtDspMainObj.GetComponent<Formation>();
    }

    //纯粹显示编队入口
    public static void Show()
    {
        EventMgr.FireEvent(EventEnum.OnBattleDisposeOpen);

        // This overload always clears the flag, so PureDispose reads false afterwards.
        BattleDispose.mDispose = false;
       
        UIMgr.GetInstence().ShowUI(PathConfig.BattleDispose);       

    }

    public static void Show(bool dispose, bool lockScreen)
    {
        EventMgr.FireEvent(EventEnum.OnBattleDisposeOpen);

        mDispose = dispose;  

        UIMgr.GetInstence().ShowUI(PathConfig.BattleDispose);       
    }

    /// <summary>
    /// 卸载资料，关闭编队，第三期前进入编队界面；
    /// </summary>
    public static void UnLoad()
    {

        EventMgr.FireEvent(EventEnum.OnBattleDisposeClose);

        if (mSelf != null)
        {         

            //关闭显示窗口         
            UIMgr.GetInstence().HideUI(PathConfig.BattleDispose);
            // Clearing mSelf makes later UpdateDisposeUI and AutoDispose calls do nothing until
            // Start runs again.
            mSelf = null;          
            
            BattleManager.IsBattleDispose = false;
        }
    }

    /// <summary>
    /// 当编队中数据发生改变时，调用此函数，使得游戏中界面更新
    /// </summary>
    public static void UpdateDisposeUI()
    {
        if(null != mSelf)
        {
            mSelf.mFormation.UpdateFormation();
        }
    }
	
	//点击显示船舰详细信息
	public static void ShowShipInfo(int tabID, bool mainShip,int Index, bool needNumber)
	{
       GameObject goMyShipTip = UIMgr.GetInstence().GetUIObject(PathConfig.MyShipTips);
       if (null != goMyShipTip)
       {
           // Reuses the open tip window instead of showing it again; otherwise the arguments go to
           // ShowUI behind a leading 3.
           goMyShipTip.GetComponent<MyShipTipsUI>().ShowTip(tabID, mainShip, Index, needNumber);
       }
       else
       {
           UIMgr.GetInstence().ShowUI(PathConfig.MyShipTips, new object[]{3, tabID, mainShip, Index, needNumber});
       }
	
	}

    public static void ShowCleanInfo(int tabID, bool mainShip, int Index, bool needNumber)
    {
        GameObject goMyShipTip = UIMgr.GetInstence().GetUIObject(PathConfig.ShipTips);
        if (null != goMyShipTip)
        {
            goMyShipTip.GetComponent<FormationTip>().ShowTip(tabID, mainShip, Index, needNumber);
        }
        else
        {
            UIMgr.GetInstence().ShowUI(PathConfig.ShipTips, new object[] { 3, tabID, mainShip, Index, needNumber });
        }

    }	
	
	public static void ShowShipInfo(int tabID, bool mainShip,int Index)
	{
        // Defaults needNumber to false.
        ShowShipInfo(tabID,mainShip,Index,false);
	}
	//显示编队总信息
	public static void ShowTeamInfo()
	{
		UIMgr.GetInstence().ShowUI(PathConfig.BattleDisposeTeamInfo);
	}
	
	//auto Form
	public static void AutoDispose()
	{
		if(null != mSelf && null != mSelf.mFormation)
		{
			mSelf.mFormation.AutoForm();
		}
	}

    /// <summary>
    /// "纯编队状态", true -- 请纯编队，false--战斗中编队
    /// </summary>
    public static bool PureDispose
    {
        get
        {
        	return mDispose;
        } 
    }

    public static BattleDispose Self
    {
        get
        {
            return mSelf;
        }
    }
  
    public static bool IsShow()
    {
        // True only while an instance exists, its object is active and mbShowTip is set.
        if(null != mSelf && mSelf.gameObject.activeSelf && mbShowTip == true)
        {
            return true;
        }
        return false;
    }
}
