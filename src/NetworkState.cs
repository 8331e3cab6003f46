/*
 * Activates one of three indicator objects according to NetworkLogic.ProcessTime: States[0] below
 * 5000, States[1] below 10000, and States[2] otherwise.
 */
using UnityEngine;

public class NetworkState : MonoBehaviour {
	public GameObject[]	States;
	
	private GameObject	mCurState;

	void Update()
	{
		if(States == null)
		{
			return;
		}

		if(NetworkLogic.ProcessTime < 5000)
		{
			// It switches only when the target changes, so SetActive is not called every frame.
			// The previous object is hidden first, null entries are skipped, and States needs at
			// least three slots.
			if(mCurState != States[0])
			{
				if(mCurState != null)
					mCurState.SetActive(false);
				mCurState = States[0];
				if(mCurState != null)
					mCurState.SetActive(true);
			}
		}
		else if(NetworkLogic.ProcessTime < 10000)
		{
			if(mCurState != States[1])
			{
				if(mCurState != null)
					mCurState.SetActive(false);
				mCurState = States[1];
				if(mCurState != null)
					mCurState.SetActive(true);
			}
		}
		else
		{
			if(mCurState != States[2])
			{
				if(mCurState != null)
					mCurState.SetActive(false);
				mCurState = States[2];
				if(mCurState != null)
					mCurState.SetActive(true);
			}
		}
	}
}
