/*
 * Holds inspector references to the home scene's root and UI camera.
 */
using UnityEngine;
public class HomeSceneInit : MonoBehaviour 
{
	public Transform	sceneRoot;
    public Transform    uiCamera;
}
