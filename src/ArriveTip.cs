/*
 * Shows the arrival panel for a deploy point and sets its four buttons from the point's
 * DeployType. OnEnable reads Player.TargetID and passes it to ShowInfo, which also stores the type
 * in mTargetType. The button scripts call Attack, Discover and EnterMap, and these rely on the
 * type stored by the last ShowInfo. Attack starts a battle, Discover opens a curtain transition,
 * and EnterMap hides the panel.
 */
using UnityEngine;

public class ArriveTip : MonoBehaviour
{
	public UILabel mInfo;
	public GameObject attackBtn;         // 遭遇怪物
	public GameObject discoverBtn;         // 发现资源
	public GameObject infoBtn;
	public GameObject enterBtn;            // 靠港

	/// <summary>
	/// Set only by ShowInfo from the deploy row; Discover acts only when it is 3.
	/// </summary>
	private int mTargetType;
	private int mDeployID;

	void Start()
	{
		if (mInfo == null)
		{
			Debug.LogError("{ArriveTip}.{Start}.{mInfo == null}");
		}
	}

	void OnEnable()
	{
		mDeployID = (int)Player.TargetID;
		ShowInfo(mDeployID);
	}

	public void ShowInfo(int id)
	{
		// An unknown ID yields null, so no button changes and the panel is not activated.
		MapDeployField iField = Table<MapDeployField>.GetField(id);
		if (iField != null)
		{
			mTargetType = iField.DeployType;
			// Type 1 offers attack, types 2 and 3 offer discover, and type 4 offers enter. Any
			// other type leaves the buttons as they were but still activates the panel.
			if (mTargetType == 1)
			{
				attackBtn.SetActive(true);
				discoverBtn.SetActive(false);
				infoBtn.SetActive(true);
				enterBtn.SetActive(false);
			}
			else if (mTargetType == 2)
			{
				attackBtn.SetActive(false);
				discoverBtn.SetActive(true);
				infoBtn.SetActive(true);
				enterBtn.SetActive(false);
			}
			else if (mTargetType == 3)
			{
				attackBtn.SetActive(false);
				discoverBtn.SetActive(true);
				infoBtn.SetActive(true);
				enterBtn.SetActive(false);
			}
			else if (mTargetType == 4)
			{
				enterBtn.SetActive(true);
				attackBtn.SetActive(false);
				discoverBtn.SetActive(false);
				infoBtn.SetActive(true);
			}

			if (!gameObject.activeSelf)
			{
				gameObject.SetActive(true);
			}
		}


	}

	public void Discover()
	{
		if (mTargetType == 3)
		{
			Curtain.ShowCurtain(EnterHomeCurtainReady);
		}
	}

	public void Attack()
	{
		// Inside an instance the battle uses a common condition, and the early return keeps the
		// navigate-condition battle below from starting as well.
		if (FubenMgr.IsPlayerInFuben())
		{
			CommonBattleCondition iCommonBattleCondition = new CommonBattleCondition();
			NavigateBattleCommand iNavigateBattleCommand = new NavigateBattleCommand
			{
				Condition = iCommonBattleCondition
			};
			BattleDelegate.BattleStart(iNavigateBattleCommand);

			
			// 隐藏当着盖
			if (gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
			
			return;
		}

		// 自定义 开始战斗逻辑
		NavigateBattleCondition ncondition = new NavigateBattleCondition();
		NavigateBattleCommand nbattlecommand = new NavigateBattleCommand
		{
			Condition = ncondition
		};
		BattleDelegate.BattleStart(nbattlecommand);

		
		// 隐藏当着盖
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}

	public void Home()
	{
	}

	public void EnterMap()
	{
		// 隐藏当着盖
		EnterMapEx();
	}

	void EnterMapEx()
	{
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}

	void EnterHomeCurtainReady()
	{
		Home();
	}
}
