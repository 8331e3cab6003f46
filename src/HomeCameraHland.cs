/*
 * Forwards input events on this object to the shared HomeCamera in Home.mHomeCamera, and clicks to
 * Home.mHomeScirpt; nothing is done when those are null.
 */
using UnityEngine;

public class HomeCameraHland : MonoBehaviour {

    public float dragDeltaFixParam = 1024f;
    void OnScrollWheel(float wheel)
    {
        if (Home.mHomeCamera != null)
        {
            Home.mHomeCamera.ScrollWheel(wheel, true);
        }
    }
    void OnZoom(float wheel)
    {
        if (Home.mHomeCamera != null)
        {
            // Pinch deltas are scaled by screen width like drags before zooming, for example 64 /
            // 2048 * 1024 = 32.
            float fwhell = wheel / Screen.width * dragDeltaFixParam;
            Home.mHomeCamera.ScrollWheel(fwhell, false);
        }
    }
    void OnMove(Vector2 delta)
    {
        
    }
    void OnClick()
    {
        if (Home.mHomeScirpt != null)
        {
            Home.mHomeScirpt.OnClickObj(false);
        }
          
    }
    void OnPress(bool press)
    {
        if (Home.mHomeCamera != null)
        {
        }
    }
}
