/*
 * Waits one frame, loads the asset at Module/SpaceFlight, instantiates it as
 * NavigateGameState.mSpaceFlightRoot, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SpaceLoader : MonoBehaviour
{
	string mSpaceFlightRootDir = "Module/SpaceFlight";

	IEnumerator Start ()
	{
		yield return null;
		AssetLoader al = new AssetLoader ();
		yield return StartCoroutine (al.Load (mSpaceFlightRootDir));
		NavigateGameState.mSpaceFlightRoot = Instantiate (al.obj) as GameObject;
		Destroy (gameObject);
	}
}
