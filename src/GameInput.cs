/*
 * Acts as the UI camera's fall-through receiver, so presses that no UI element takes arrive here
 * and are forwarded to scene objects. On press it raycasts from the touch position through the
 * scene camera. It remembers the hit object, or the static fallThrough object if nothing is hit.
 * It then relays press, drag and, on release, either a drop or a click to that same object until
 * release clears it.
 */
using UnityEngine;

/// <summary>
/// 输入管理器
/// </summary>
public class GameInput : MonoBehaviour
{
    public bool useTouch = true;
    public bool useMouse = true;

    public LayerMask eventReceiveMask = -1;

    /// <summary>
    /// 是否为可用
    /// </summary>
    public static bool enable = true;
    public static GameObject fallThrough;
    GameObject mCurrent;
    static RaycastHit mRaycastHit;

    /// <summary>
    /// Start()
    /// </summary>
    void Start ()
    {
        UICamera.fallThrough = gameObject;
    }

    /// <summary>
    /// 压住事件
    /// </summary>
    /// <param name="press">是否为压住</param>
    void OnPress(bool press)
    {
        if (press && mCurrent == null)
        {
            // A new target is chosen only when none is held, so a second press during a held touch
            // does not retarget.
            if (Raycast(UICamera.currentTouch.pos, ref mRaycastHit))
            {
                mCurrent = mRaycastHit.collider.gameObject;
            }
            else
            {
                mCurrent = fallThrough;
            }
            if (mCurrent != null)
            {
                Notify(mCurrent, "OnPress", press);
            }
        }
        else if (!press && mCurrent != null)
        {
            Notify(mCurrent, "OnPress", press);
            if (UICamera.currentTouch.dragStarted)
            {
                Notify(mCurrent, "OnDrop", null);
            }
            else
            {
                Notify(mCurrent, "OnClick", null);
            }
            mCurrent = null;
        }
    }

    /// <summary>
    /// 拖动事件
    /// </summary>
    /// <param name="delta">拖动距离</param>
    void OnDrag(Vector2 delta)
    {
        // GameInputEx clears the static enable flag during a two-finger zoom, so drags are
        // suppressed while pinching.
        if (enable && mCurrent != null)
        {
            Notify(mCurrent, "OnDrag", delta);
        }
    }

    /// <summary>
    /// 射线检测碰撞
    /// </summary>
    /// <param name="inPos">触碰点</param>
    /// <param name="hit">碰撞结果数据</param>
    bool Raycast(Vector2 inPos, ref RaycastHit hit)
    {
        Camera cam = Game.SceneCameraTransform.camera;
        if (cam == null)
        {
            return false;
        }

        Vector3 v = cam.ScreenToViewportPoint(inPos);
        // Positions outside the camera's 0..1 viewport range never hit, for example when the scene
        // camera covers only part of the screen.
        if (v.x < 0f || v.x > 1f || v.y < 0f || v.y > 1f)
        {
            return false;
        }

        // Cast a ray into the screen
        Ray ray = cam.ScreenPointToRay(inPos);
        // Only layers that are both rendered by the camera and included in eventReceiveMask can be
        // hit, out to the far clip plane.
        int mask = cam.cullingMask & eventReceiveMask.value;
        float dist = cam.farClipPlane;
        if (Physics.Raycast(ray, out hit, dist, mask))
            return true;
        return false;
    }

    /// <summary>
    /// 给碰撞物发送消息
    /// </summary>
    /// <param name="go">碰撞物</param>
    /// <param name="funcName">函数名</param>
    /// <param name="obj">消息内容</param>
    static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null)
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
