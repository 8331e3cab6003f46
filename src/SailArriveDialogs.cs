/*
 * Chooses the arrival dialog by the deploy point's DEPLOY_TYPE. It first hides all three children,
 * then shows the monster, star or base panel. Home and entrance points both use the base panel
 * through ArriveTip.ShowInfo.
 */
using UnityEngine;



public class SailArriveDialogs : MonoBehaviour
{
	public GameObject monsterConfirm;
	public GameObject starConfirm;
	public GameObject baseConfirm;

	void OnEnable()
	{

	}

	void OnDiable()
	{

	}

	public void Show(int deployID)
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		// The deploy row must exist; any other type leaves all three panels hidden.
		MapDeployField deployInfo = Table<MapDeployField>.GetField(deployID);
		DEPLOY_TYPE iType = (DEPLOY_TYPE)deployInfo.DeployType;

		HideAll();

		if (iType == DEPLOY_TYPE.STATIC_MONSTER)
		{
			monsterConfirm.GetComponent<MonsterArrived>().Show(deployID);
		}
		else if (iType == DEPLOY_TYPE.STAR)
		{
			starConfirm.GetComponent<StarRsConditionUIMain>().Show((uint)deployID);
		}
		else if (iType == DEPLOY_TYPE.HOME)
		{
			// Activating the base panel runs ArriveTip.OnEnable first, which shows
			// Player.TargetID, and ShowInfo then redraws the panel for deployID.
			baseConfirm.SetActive(true);
			ArriveTip a = baseConfirm.GetComponent<ArriveTip>();
			a.ShowInfo(deployID);
		}
		else if (iType == DEPLOY_TYPE.ENTRANCE)
		{
			baseConfirm.SetActive(true);
			ArriveTip a = baseConfirm.GetComponent<ArriveTip>();
			a.ShowInfo(deployID);
		}
	}
	
	void HideAll()
	{
		monsterConfirm.SetActive(false);
		starConfirm.SetActive(false);
		baseConfirm.SetActive(false);
	}
}
