/*
 * Controls the mining-scene camera rig. Start routes fall-through, zoom and move input to mLookAt,
 * sets the rig's rotation and parents the scene camera under this object at its initial offset.
 * Drag and move deltas are scaled by screen width and pan mLookAt along X within its X bounds.
 * Wheel and zoom input move only the scene camera's local Z, within a band around the initial Z
 * and within the fixed Z limits. SetLookPos places the rig itself from a target X, clamped the
 * same way.
 */
using UnityEngine;

public class MiningCamera : MonoBehaviour
{
    public GameObject mLookAt;
    public float mfMinCameraX;					//相机最小x坐标
    public float mfMaxCameraY;					//相机最大y坐标

    public float mfInitCameraX;					//初始化时相机的x坐标
    public float mfInitCameraY;					// 初始化时相机的y坐标
    public float mfInitCameraAngZ;


    public float mCameraRoSpeedZ = 2f;		//相机缩放系数
    public float mCameraRoSpeedZ_Win = 50f;   //Widows下相机缩放系数
    public float mMoveSpeed = 0.3f;			//滑动系数

    public float mfUpCameraWheel = 450f;		//相机近端允许缩放距离
    public float mfDownCameraWheel = -450f;	//相机远端允许缩放距离
    public float mfMaxCameraX = 5000f;			//相机最大x坐标

    public float mfMaxCameraZ = -500f;			//相机最大z轴
    public float mfMinCameraZ = -900f;			//相机最小Z轴
    public float mfInitCameraZ = -600f;		// 初始化时相机的z坐标
    public float mfInitCameraAngX = 80f;		// 初始化时相机的x旋转角度
    public float mfInitCameraAngY = 1.5f;		// 初始化时相机的y旋转角度

    /// <summary>
    /// Deltas are divided by Screen.width and multiplied by this value. For example, a 100-pixel
    /// drag on a 2048-wide screen gives 100 / 2048 * 1024 = 50.
    /// </summary>
    public float dragDeltaFixParam = 1024f;    //滑动参数

    void Start()
    {
        GameInput.fallThrough = mLookAt;
        GameInputEx.zoomListener = mLookAt;
        GameInputEx.moveListener = mLookAt;

        gameObject.transform.localEulerAngles = new Vector3(mfInitCameraAngX, mfInitCameraAngY, mfInitCameraAngZ);
        // Once parented, the rig's rotation and position carry the scene camera with them;
        // ScrollWheel later changes only its local Z.
        Game.SceneCameraTransform.parent = gameObject.transform;
        Game.SceneCameraTransform.localScale = Vector3.one;
        Game.SceneCameraTransform.localEulerAngles = Vector3.one;
        Game.SceneCameraTransform.localPosition = new Vector3(mfInitCameraX, mfInitCameraY, mfInitCameraZ);
               
    }
    

    /// <summary>
    /// X comes from pos and is clamped to the X bounds. Y and Z are taken from mLookAt's current
    /// position: Y is capped at mfMaxCameraY and Z is held in the wheel band.
    /// </summary>
    public void SetLookPos(Vector3 pos)
    {
        float nCameraX = pos.x;

        if (nCameraX < mfMinCameraX)
        {
            nCameraX = mfMinCameraX;
        }

        if (nCameraX > mfMaxCameraX)
        {
            nCameraX = mfMaxCameraX;
        }

        float nCameraY = mLookAt.transform.localPosition.y;
        if (nCameraY > mfMaxCameraY)
        {
            nCameraY = mfMaxCameraY;
        }

        float nCameraZ = mLookAt.transform.localPosition.z;

        if (nCameraZ < mfDownCameraWheel)
        {
            nCameraZ = mfDownCameraWheel;
        }
        if (nCameraZ > mfUpCameraWheel)
        {
            nCameraZ = mfUpCameraWheel;
        }

        Vector3 pPos = new Vector3(nCameraX, nCameraY, nCameraZ);

        transform.localPosition = pPos;
    }

    void OnScrollWheel(float wheel)
    {
        // Wheel input takes the branch that uses the larger mCameraRoSpeedZ_Win factor.
        ScrollWheel(wheel, true);
    }

    void OnZoom(float wheel)
    {
        // Pinch zoom is normalised by screen width like drags, then scaled by mCameraRoSpeedZ.
        float wheelDelta = wheel / (float)Screen.width * dragDeltaFixParam;
        ScrollWheel(wheelDelta, false);
    }

    public void OnDrag(Vector2 delta)
    {
        Vector2 deltaFix = delta / (float)Screen.width * dragDeltaFixParam;
        MoveCanera(deltaFix);
    }

    public void OnMove(Vector2 delta)
    {
        Vector2 deltaFix = delta / (float)Screen.width * dragDeltaFixParam;
        MoveCanera(deltaFix);
    }

    public void MoveCanera(Vector2 delta)
    {
        // Discarding the vertical delta limits panning to the X axis.
        delta.y = 0;

        float fSpeed = mMoveSpeed;

        // The sign is negated, so the content follows the finger: delta.x 50 at speed 0.3 moves
        // mLookAt by -15.
        float fOffSetX = 0 - (delta.x) * fSpeed;
        float fOffSetY = 0 - (delta.y) * fSpeed;

        Vector3 offSet = new Vector3(fOffSetX, 0, fOffSetY);
        Vector3 oldPos = mLookAt.transform.localPosition;
        Vector3 newPos = offSet + oldPos;

        float nCameraX = newPos.x;
        // This variable holds the Z coordinate. It is still clamped to the wheel band even though
        // the Z offset is always zero.
        float nCameraY = newPos.z;

        if (nCameraX < mfMinCameraX)
        {
            nCameraX = mfMinCameraX;
        }
        if (nCameraX > mfMaxCameraX)
        {
            nCameraX = mfMaxCameraX;
        }

        if (nCameraY < mfDownCameraWheel)
        {
            nCameraY = mfDownCameraWheel;
        }
        if (nCameraY > mfUpCameraWheel)
        {
            nCameraY = mfUpCameraWheel;
        }

        mLookAt.transform.localPosition = new Vector3(nCameraX, newPos.y, nCameraY);
    }

    public void ScrollWheel(float wheel,bool bWindows )
    {
        // For example, wheel 0.1 on the Windows branch gives 0.1 * 50 = 5.
        float fWheelPos = wheel * mCameraRoSpeedZ;
        if (bWindows)
        {
            fWheelPos = wheel * mCameraRoSpeedZ_Win;
        }

        Vector3 cameraPos = Game.SceneCameraTransform.localPosition;

        if (fWheelPos > 0)
        {
            // If the step would go mfUpCameraWheel or more above the initial Z, the camera is
            // pinned there: -600 + 450 = -150. The later clamp then pulls that back to
            // mfMaxCameraZ, -500.
            if (cameraPos.z + fWheelPos - mfInitCameraZ >= mfUpCameraWheel)
            {
                fWheelPos = 0;
                cameraPos.z = mfInitCameraZ + mfUpCameraWheel;
            }
        }
        else
        {
            // The mirror case pins Z at -600 - 450 = -1050, which the clamp below raises to
            // mfMinCameraZ, -900.
            if (mfInitCameraZ - (cameraPos.z + fWheelPos) >= mfUpCameraWheel)
            {
                fWheelPos = 0;
                cameraPos.z = mfInitCameraZ + (0 - mfUpCameraWheel);
            }
        }

        float cameraZ = cameraPos.z + fWheelPos;
        if (cameraZ < mfMinCameraZ)
        {
            cameraZ = mfMinCameraZ;
        }
        if (cameraZ > mfMaxCameraZ)
        {
            cameraZ = mfMaxCameraZ;
        }

        Game.SceneCameraTransform.localPosition = new Vector3(cameraPos.x, cameraPos.y, cameraZ);
    }

}
