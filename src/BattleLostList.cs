/*
 * Show stores its options in static fields and opens the list through UIMgr. Once the instance
 * exists, Start passes it to the callback and fills the rows, and OnDestroy resets the statics for
 * the next Show.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleLostList : MonoBehaviour 
{
	public BattleLostBar[] lostBars;

	/// <summary>
	/// Static so that values set by Show before the instance exists still reach Start.
	/// </summary>
	private static bool bShowAtOnce = false;
	public delegate void GameObjectCallBack(GameObject obj);
	private static GameObjectCallBack mCallback;

    /// <summary>
    /// 显示战损列表/传入回调处理消息
    /// 非录像回放模式下 之前调用Hide()
	/// bShowAtOnce 是否一次性显示全部战损图片
    /// </summary>
	public static void Show(bool showAtOnce, GameObjectCallBack callback, GameObject parent)
    {
		bShowAtOnce = showAtOnce;
        mCallback = callback;
        UIMgr.GetInstence().ShowUIEx(PathConfig.BattleLostList, parent, null);
    }

    /// <summary>
    /// 隐藏战损列表界面
    /// </summary>
    public static void Hide()
    {
		UIMgr.GetInstence().HideUI(PathConfig.BattleLostList);
    }
	
	void OnDestroy()
    {
        mCallback = null;
		bShowAtOnce = false;
    }

    void Start()
    {
        if (mCallback != null) mCallback(gameObject);
		if (!gameObject.activeSelf) gameObject.SetActive(true);
		UpdateLostBars();
    }
	
	/// <summary>
	/// 更新战损列表
	/// </summary>
	void UpdateLostBars()
	{
		List<BattleLost.LostInfo> teamBrokens = BattleManager.TeamBroken;
		List<BattleLost.LostInfo> teamLostes = BattleManager.TeamLost;
		int barIndex = 0;
	
		// Broken ships come first and are shown as alive, lost ships follow; the ship at
		// mTeamShipIndex is skipped in both lists. lostBars needs one entry per listed ship, and
		// the unused bars are hidden.
		foreach(BattleLost.LostInfo lostInfo in teamBrokens)
		{
            if (BattleManager.Balance.mBody.mTeamShipIndex == lostInfo.mShipPos) continue;
			BattleLostBar lostbar = lostBars[barIndex ++];
			lostbar.SetUpAndShow(lostInfo.mShipID,1,bShowAtOnce,true);
		}
	
		foreach(BattleLost.LostInfo lostInfo in teamLostes)
		{
            if (BattleManager.Balance.mBody.mTeamShipIndex == lostInfo.mShipPos) continue;
			BattleLostBar lostbar = lostBars[barIndex ++];
			lostbar.SetUpAndShow(lostInfo.mShipID,1,bShowAtOnce,false);
		}
		
		for (; barIndex < lostBars.Length; ++barIndex)
		{
			lostBars[barIndex].Hide();
		}
	}
}
