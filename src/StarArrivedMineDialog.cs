/*
 * Shows the mining star the player has arrived at, using Player.TargetID for its name and
 * description. A UI model is shown too when the deploy object has a SpaceObj with a bundle path.
 * Input listeners are held while the dialog is enabled and recovered on disable. Confirming sends
 * the mining enter-map message and closes the dialog.
 */
using UnityEngine;

public class StarArrivedMineDialog : MonoBehaviour
{
	public UILabel uiStarName;

	public UILabel uiStarTip;

	public UIModelLoader modelScript;


	private void OnEnable()
	{
		uint targetID = (uint)Player.TargetID;
		MapDeployField field = Table<MapDeployField>.GetField(targetID);
		this.uiStarName.text = field.DeployName;
		this.uiStarTip.text = field.DeployDes;
		GameInputEx.HoldListener();
		GameObject deployObject = SpaceFlight.GetDeployObject(targetID);
		if (deployObject)
		{
			SpaceObj spaceObj = deployObject.GetComponent<SpaceObj>();
			if (spaceObj && !string.IsNullOrEmpty(spaceObj.bundleDir))
			{
				this.modelScript.gameObject.SetActive(true);
				this.modelScript.SetUIModelPath(spaceObj.bundleDir);
			}
		}
	}


	private void OnDisable()
	{
		GameInputEx.RecoverListener();
	}


	public void EnsureEnter()
	{
		Singleton<MiningManager>.Instance().SendEnterMapMsg();
		this.Close();
	}


	public void Close()
	{
		base.CancelInvoke();
		UIMgr.GetInstence().HideUI(PathConfig.SpaceFlight_ArriveMiningDlg);
	}
}
