/*
 * Root of the patrol window. It links the setup panel back to itself, fills its items, highlights
 * them when the panel loader it adds reports done, swaps to the running panel in ShowBeginUI, and
 * holds input from Start until OnDestroy.
 */
using UnityEngine;

public class PatrolUI : MonoBehaviour
{
	public PatrolBeforeUI beforeUI;

	public PatrolBeginUI beginUI;

	private void Start()
	{
		beforeUI.mPatrolUI = this;
		beforeUI.UpdateItems();
		if (base.GetComponent<PanelLoader>() == null)
		{
			PanelLoader panelLoader = base.gameObject.AddComponent<PanelLoader>();
			panelLoader.onCallback = PanelLoadDone;
		}
		GameInputEx.HoldListener();
	}

	private void OnDestroy()
	{
		GameInputEx.RecoverListener();
	}

	private void PanelLoadDone()
	{
		beforeUI.UpdateItemHighLight();
	}

	public void ShowBeginUI()
	{
		beforeUI.Hide();
		beginUI.Show();
	}
}
