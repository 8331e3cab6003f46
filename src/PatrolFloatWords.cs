/*
 * Shows a short floating message, replays whichever of the position, alpha and scale tweens are
 * assigned, and hides itself after lifeTime seconds.
 */
using UnityEngine;

public class PatrolFloatWords : MonoBehaviour
{
	public UILabel infoLabel;

	public TweenPosition positionAnm;

	public TweenAlpha alphaAnm;

	public TweenScale scaleAnm;

	public float lifeTime = 3f;

	public void DoFloat(string str)
	{
		base.gameObject.SetActive(true);
		// Drops any pending hide so that a new message gets its full lifetime.
		base.CancelInvoke();
		infoLabel.text = str;
		if (positionAnm != null)
		{
			positionAnm.Reset();
			positionAnm.Play(true);
		}
		if (alphaAnm != null)
		{
			alphaAnm.Reset();
			alphaAnm.Play(true);
		}
		if (scaleAnm != null)
		{
			scaleAnm.Reset();
			scaleAnm.Play(true);
		}
		base.Invoke("LifeTimeOver", lifeTime);
	}

	private void LifeTimeOver()
	{
		base.CancelInvoke();
		base.gameObject.SetActive(false);
	}
}
