/*
 * Disables this collider on click, then re-enables it once MuteTime seconds pass, so repeated
 * clicks are blocked meanwhile.
 */
using UnityEngine;

public class ButtonMute : MonoBehaviour
{
	private float mTimeCounter;

	public float MuteTime = 1f;

	private void OnClick()
	{
		base.collider.enabled = false;
		this.mTimeCounter = 0f;
	}

	private void Update()
	{
		if (!base.collider.enabled)
		{
			this.mTimeCounter += Time.deltaTime;
		}
		if (this.mTimeCounter >= this.MuteTime)
		{
			base.collider.enabled = true;
			this.mTimeCounter = 0f;
		}
	}
}
