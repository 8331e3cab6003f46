/*
 * Places two objects at screen positions given as fractions of the screen size, pushed into the
 * scene along the camera's ray.
 */
using UnityEngine;

public class BattleLayout : MonoBehaviour
{
    public Camera battleCamera;
    public GameObject leftObj;
    public GameObject rightObj;
    public Vector3 leftLayout;
    public Vector3 rightLayout;
    public void Init()
    {
        // For example, x 0.25 on a 1920-pixel-wide screen gives pixel 480; z is the distance along
        // the ray from its origin.
        Ray rayLeft = battleCamera.ScreenPointToRay(new Vector3(leftLayout.x * Screen.width, leftLayout.y * Screen.height, leftLayout.z));
        leftObj.transform.position = rayLeft.origin + rayLeft.direction * leftLayout.z;
        Ray rayRight = battleCamera.ScreenPointToRay(new Vector3(rightLayout.x * Screen.width, rightLayout.y * Screen.height, rightLayout.z));
        rightObj.transform.position = rayRight.origin + rayRight.direction * rightLayout.z;
    }
}
