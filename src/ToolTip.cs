/*
 * Positions a tooltip transform near the mouse while keeping it inside the screen. With a UI
 * camera, the mouse position is turned into viewport space and clamped using the tooltip's size,
 * converted from panel units. The result is written back as a rounded local position with a fixed
 * z. Without a camera, mPos is clamped and recentered in pixels.
 */
using UnityEngine;

public class ToolTip : MonoBehaviour
{
    public UISprite ItemIcon;
    public float posz;
    public GameObject Background;
    public Vector3 mPos;
    public Transform mTrans;
    public Vector3 mSize;
    public Camera uiCamera;

    public void UpToolTipPos()
    {
        if (uiCamera != null)
        {
            mPos = Input.mousePosition;
            // handle packed ui screen aspect ratio
            mPos.x = Mathf.Clamp01(mPos.x / Screen.width);
            mPos.y = Mathf.Clamp01(mPos.y / Screen.height);

            // get correct panel size
            float mPanelHeight = uiCamera.orthographicSize / mTrans.parent.lossyScale.y;
            // This is the number of screen pixels per panel unit. For example, a 1080-pixel-high
            // screen with a panel height of 540 gives 1. An mSize of (200,100) on a 1920x1080
            // screen is then about (0.104, 0.093) of the viewport.
            float pixelSize = Screen.height * 0.5f / mPanelHeight;
            Vector2 mSize1 = new Vector2(pixelSize * mSize.x / Screen.width, pixelSize * mSize.y / Screen.height);

            // clamp mouse position to screen space
            mPos.x = Mathf.Min(mPos.x, 1f - mSize1.x);
            // The tooltip extends right and down from its anchor. So x may not exceed 1 minus its
            // width, and y may not fall below its height.
            mPos.y = Mathf.Max(mPos.y, mSize1.y);

            // assign position based on mouse position
            mTrans.position = uiCamera.ViewportToWorldPoint(mPos);
            mPos = mTrans.localPosition;
            // Rounding keeps the tooltip on whole local units.
            mPos.x = Mathf.Round(mPos.x);
            mPos.y = Mathf.Round(mPos.y);
            mPos.z = posz;

            mTrans.localPosition = mPos;
        }
        else
        {
            // This branch works on mPos as it stands rather than on the mouse position, and it
            // does not move mTrans.
            if (mPos.x + mSize.x > Screen.width)
            {
                mPos.x = Screen.width - mSize.x;
            }

            if (mPos.y - mSize.y < 0)
            {
                mPos.y = mSize.y;
            }

            mPos.x -= Screen.width * 0.5f;
            mPos.y -= Screen.height * 0.5f;
        }
    }
}
