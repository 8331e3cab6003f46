/*
 * Holds editor-assigned references to the star group, ship group and sky camera.
 */
using UnityEngine;

public class NavigateStage : MonoBehaviour {

    public Transform stars;    //星球集
    public Transform ships;    //飞船集
    public Transform skyCamera; //太空主相机

}
