/*
 * Serves as the UI camera's generic event handler, turning raw touch and mouse input into zoom,
 * scroll, move and click messages for static listener objects. A two-finger touch sends the change
 * in finger spacing as OnZoom each frame and disables GameInput. After the fingers lift, zooming
 * stays off for 0.2 seconds, and GameInput is re-enabled once no touches remain. HoldListener and
 * RecoverListener park and restore the zoom and move listeners so they can be muted for a while.
 */
using UnityEngine;

/// <summary>
/// 拓展输入管理器
/// </summary>
public class GameInputEx : MonoBehaviour
{
    public bool useTouch = true;
    public bool useMouse = true;

    private bool mZoomEnable = true;
    private bool mZoomCD = false;

    public LayerMask eventReceiveMask = -1;
    public static GameObject zoomListener = null;
    public static GameObject moveListener = null;
    public static GameObject clickListener = null;
    static RaycastHit mRaycastHit;

    /// <summary>
    /// Start()
    /// </summary>
    void Start()
    {
        UICamera.genericEventHandler = gameObject;
    }

    /// <summary>
    /// LateUpdate()
    /// </summary>
    void LateUpdate()
    {
        if (useTouch)
        {
            if (Input.touchCount == 2)
            {
                if (mZoomEnable)
                {
                    GameInput.enable = false;
                    //两指触摸的操作
                    float newDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                    // The previous spacing is rebuilt by subtracting each touch's frame delta.
                    // Fingers moving from 100 to 130 pixels apart send +30, and pinching inward
                    // sends a negative value.
                    float oldDistance = Vector2.Distance(Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition,
                                            Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
                    Notify(zoomListener, "OnZoom", newDistance - oldDistance);
                    mZoomCD = true;
                }
            }
            else
            {
                // mZoomCD records that a zoom happened, so the cooldown is scheduled once per
                // pinch rather than every frame with another touch count.
                if(mZoomCD)
                {
                    mZoomCD = false;
                    mZoomEnable = false;
                    // Invoke calls OnZoomEnable by name after 0.2 seconds, so the string must
                    // match that method's name.
                    Invoke("OnZoomEnable", 0.2f);
                }
            }

            if (Input.touchCount == 0)
            {
                GameInput.enable = true;
            }
        }
        if (useMouse)
        {
            float f = Input.GetAxis("Mouse ScrollWheel");
            if (f != 0)
            {
                Notify(zoomListener, "OnScrollWheel", f);
            }
        }
    }

    /// <summary>
    /// 设置一下缩放可用
    /// </summary>
    void OnZoomEnable()
    {
        mZoomEnable = true;
    }

    /// <summary>
    /// 拖动事件
    /// </summary>
    /// <param name="delta">拖动距离</param>
    void OnDrag(Vector2 delta)
    {
        // While a pinch is active GameInput.enable is false, so drags are not forwarded as moves.
        if(GameInput.enable && moveListener != null)
        {
            Notify(moveListener, "OnMove", delta);
        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    void OnClick()
    {
        if (GameInput.enable && clickListener != null)
        {
            Notify(clickListener, "OnClick", null);
        }
    }

    /// <summary>
    /// 压住事件
    /// </summary>
    /// <param name="press">是否为压住</param>
    void OnPress(bool press)
    {
        if (GameInput.enable && moveListener != null)
        {
            Notify(moveListener, "OnPress", press);
        }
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

    /// <summary>
    /// Listeners parked by HoldListener; the click listener is never parked.
    /// </summary>
    static GameObject saveZListener;
    static GameObject saveMListener;
    static bool mListenerHolded = false;
    static public bool ListenerHolded
    {
        get { return mListenerHolded; }
    }
    static public void HoldListener()
    {
        // A second hold returns early so the saved listeners are not overwritten with the nulls
        // set by the first hold.
        if (mListenerHolded)
            return;

        mListenerHolded = true;
        saveZListener = zoomListener;
        saveMListener = moveListener;
        zoomListener = null;
        moveListener = null;
    }

    static public void RecoverListener()
    {
        if (!mListenerHolded)
            return;
        mListenerHolded = false;
        zoomListener = saveZListener;
        moveListener = saveMListener;
        saveZListener = null;
        saveMListener = null;
    }

}
