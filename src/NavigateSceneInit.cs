/*
 * Holds editor-assigned scene and UI root transforms; Start does nothing.
 */
using UnityEngine;

public class NavigateSceneInit : MonoBehaviour {

    public Transform sceneRoot;
    public Transform uiRoot;

    void Start()
    {

    }
}
