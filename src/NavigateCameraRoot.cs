/*
 * Runs an orbiting navigation camera. This root follows Target, rotatorY yaws and rotatorX
 * pitches, and the main camera sits under rotatorX at a local z that serves as the zoom distance.
 * Drag input becomes a yaw or pitch speed that decays each frame through a friction model, and
 * zoom input lerps the distance toward a clamped target. Rotations are mirrored to SkyCamera.
 * Static members reach the live instance through mSelf, and mOldCamTrans carries pitch, yaw and
 * distance between instances through SaveCameraPos and LoadCameraPos.
 */
using UnityEngine;

public class NavigateCameraRoot : MonoBehaviour
{
    #region Static
    public static Transform m_SkyCamera = null;

    public static NavigateCameraRoot mSelf = null;
   
    /// <summary>
    /// Needs a live instance, because mSelf is set in Awake.
    /// </summary>
    public static void MoveEvent(Vector2 delta)
    {
        mSelf.OnMove(delta);
    }
   
    public static void LoadCameraPos()
    {
        // An all-zero vector means nothing was saved, so the pose set in Start is kept.
        if(mOldCamTrans != Vector3.zero)
        {
            mSelf.rotatorX.localRotation = Quaternion.Euler(new Vector3(mOldCamTrans.x, 0, 0));
            mSelf.rotatorY.localRotation = Quaternion.Euler(new Vector3(0, mOldCamTrans.y, 0));
            Camera.main.transform.localPosition = new Vector3(0, 0, mOldCamTrans.z);
            // Setting both zoom ends to the saved distance keeps Update's lerp from moving the
            // camera away from it.
            mSelf.mFromZoom = mOldCamTrans.z;
            mSelf.mToZoom = mOldCamTrans.z;
        }
    }

    public static void SaveCameraPos()
    {
        // Stores pitch in x, yaw in y and distance in z, matching what LoadCameraPos reads.
        mOldCamTrans.x = mSelf.rotatorX.localRotation.eulerAngles.x;
        mOldCamTrans.y = mSelf.rotatorY.localRotation.eulerAngles.y;
        mOldCamTrans.z = Camera.main.transform.localPosition.z;
    }

    public static Vector3 mOldCamTrans = new Vector3();
    #endregion

    #region Camera
    public Transform camRoot;
    public Transform rotatorX;
    public Transform rotatorY;

    float mFromZoom = 0.0f;
    float mToZoom = 0.0f;
    float mZoomTime = 0.0f;
    Transform mCameraTrans;
    Transform m_Target;

    public float zoomSpeedPhone = 50f;
    public float zoomSpeedPC = 50f;
    public float positionDamping = 30f;
    public float zoomTime = 1f;
    public float xyScale = 3f;
    /// <summary>
    /// Pitch limits in degrees; RotateX turns them into the Euler range 360 - ceiling to 360 -
    /// floor, which is 290 to 340 by default.
    /// </summary>
    public float camXLimitFloor = 20f;
    public float camXLimitCeiling = 70f;
    public float camYLimitFloor = -360f;
    public float camYLimitCeiling = 360f;
    /// <summary>
    /// Zoom input clamps the target distance to this range.
    /// </summary>
    public float camDistanceFloor = 200f;
    public float camDistanceCeiling = 2500f;

    /// <summary>
    /// Used by CalRotationSpeed: dynamic friction applies above speedCritical, static friction at
    /// or below it.
    /// </summary>
    public float dynamicFriction = 70f;
    public float staticFriction = 80f;
    public float mass = 100f;
    public float speedCritical = 50f;
    public float speedFrictionRelative = 2f;

    public float sensitiveX = 1.0f;
    public float sensitiveY = 1.0f;

    /// <summary>
    /// Nonzero starting speeds make the rig turn slowly for its first moments, until friction
    /// brings them under 0.2.
    /// </summary>
    float rotYSpeed = 5f;
    float rotXSpeed = 5f;

    bool m_CanMove = true;
    bool m_IsRotX = true;
    bool m_IsRotY = true;

    public static Transform Target
    {
        get
        {
            return mSelf.m_Target;
        }
        set
        {
            mSelf.m_Target = value;
        }
    }

    public bool CanMove
    {
        get
        {
            return m_CanMove;
        }
        set
        {
            m_CanMove = value;
        }

    }
    public bool IsRotX
    {
        get
        {
            return m_IsRotX;
        }
        set
        {
            m_IsRotX = value;
        }
    }

    public bool IsRotY
    {
        get
        {
            return m_IsRotY;
        }
        set
        {
            m_IsRotY = value;
        }
    }

    public static Camera NavigateCamera
    {
        get
        {
            return mSelf.mCameraTrans.GetComponent<Camera>();
        }
    }
    #endregion

    /// <summary>
    /// Unity calls constructors outside the main thread and for serialization, so mSelf is set in
    /// Awake instead, which runs only on live instances.
    /// </summary>
    public NavigateCameraRoot()
    {
    }

    void Awake()
    {
        mSelf = this;
    }

    void Start()
    {
        transform.parent = Game.SceneTransform;

        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.Euler(0, 0, 0);

        mCameraTrans = Camera.main.transform;
        mCameraTrans.parent = rotatorX;
        mCameraTrans.localRotation = Quaternion.Euler(0, 0, 0);
        // The camera starts at camRoot's height, and both zoom ends take that value, before
        // LoadCameraPos may replace them.
        mCameraTrans.localPosition = new Vector3(0, camRoot.localPosition.y, 0);
        mFromZoom = camRoot.localPosition.y;
        mToZoom = camRoot.localPosition.y;

        LoadCameraPos();

        GameInputEx.zoomListener = gameObject;
        GameInputEx.moveListener = gameObject;
    }
  
    void Update()
    {
       
        if (Target != null)
        {
            // A lerp factor of Time.deltaTime * positionDamping means that at 60 fps with damping
            // 30, each frame closes about half the gap to the target.
            transform.position = Vector3.Lerp(transform.position, Target.position, Time.deltaTime * positionDamping);
            // Speeds below 0.2 in magnitude count as stopped, which ends the drift.
            if (Mathf.Abs(rotXSpeed) > 0.2f)
            {
                float rot = rotXSpeed * Time.deltaTime;
                RotateX(rot);

                // The sky camera follows pitch only while RotateX left the angle inside its
                // limits.
                if (IsRotX)
                {
                    SkyCamera.RotateX(rot);                   
                }
            }

            if (Mathf.Abs(rotYSpeed) > 0.2f)
            {
                float rot = rotYSpeed * Time.deltaTime;
                RotateY(rot);
                SkyCamera.RotateY(rot);
            }

            // Friction runs only while some axis is still moving.
            if (Mathf.Abs(rotXSpeed) > 0.2f || Mathf.Abs(rotYSpeed) > 0.2f)
            {
                CalRotationSpeed();
            }
    
            if (mZoomTime <= zoomTime)
            {

                // mZoomTime is used directly as the lerp factor, which Mathf.Lerp clamps to 1;
                // with the default zoomTime of 1, the distance reaches mToZoom after one second.
                float zoom = Mathf.Lerp(mFromZoom, mToZoom, mZoomTime);
                Vector3 trans = new Vector3(0, 0, zoom);
                mCameraTrans.localPosition = trans;

                mZoomTime += Time.deltaTime;

            }
            mCameraTrans.LookAt(Target);
        }
    }
   
    void OnMove(Vector2 delta)
    {
        // Picks one axis per drag. With xyScale 3, a delta of (2, 5) gives 6 > 5 and sets the yaw
        // speed, while the other axis keeps its decaying speed.
        if (Mathf.Abs(delta.x * xyScale) > Mathf.Abs(delta.y)) {
            // Dividing by Time.deltaTime turns the drag per frame into a speed per second.
            rotYSpeed = delta.x / Time.deltaTime * sensitiveX;
          
        }
        else {
            rotXSpeed = delta.y / Time.deltaTime * sensitiveY;
        
        }
    }
   
    void OnZoom(float wheel)
    {
        // A new zoom starts from the previous target rather than the camera's current distance,
        // and a positive wheel value moves the camera closer.
        mFromZoom = mToZoom;
        mToZoom -= wheel * zoomSpeedPhone;
        mToZoom = Mathf.Clamp(mToZoom, camDistanceFloor, camDistanceCeiling);

        mZoomTime = 0.0f;
    }

    void OnScrollWheel(float wheel)
    {
        // Same as OnZoom, but scaled by zoomSpeedPC.
        mFromZoom = mToZoom;
        mToZoom -= wheel * zoomSpeedPC;
        mToZoom = Mathf.Clamp(mToZoom, camDistanceFloor, camDistanceCeiling);

        mZoomTime = 0.0f;
    }
    
    public void RotateY(float deltaY)
    { 
        // Adds the step, scaled by Mathf.Deg2Rad, to the current yaw in degrees, then clamps it to
        // the yaw limits.
        float RotY = rotatorY.localRotation.eulerAngles.y + Mathf.Deg2Rad * deltaY;  
        float RotYClamp = Mathf.Clamp(RotY, camYLimitFloor, camYLimitCeiling);  
        rotatorY.localRotation = Quaternion.Euler(0, RotYClamp, 0); 
    }
    
    public void RotateX(float deltaX)
    {
        float RotX = rotatorX.localRotation.eulerAngles.x + Mathf.Deg2Rad * deltaX;
        // Negative pitch angles read back from eulerAngles as 360 minus the angle, so the limits
        // are mirrored.
        float RotXClamp = Mathf.Clamp(RotX, 360 - camXLimitCeiling, 360 - camXLimitFloor);
        rotatorX.localRotation = Quaternion.Euler(RotXClamp, 0, 0);

        // IsRotX records whether the unclamped angle fell within the limits.
        if (RotX <= (360 - camXLimitFloor) && RotX >= (360 - camXLimitCeiling))
            IsRotX = true;
        else
            IsRotX = false;
    }
   
    void CalRotationSpeed()
    {
        float rotSlowDownX = 0f;
        float rotSlowDownY = 0f;
        // Deceleration per second is friction * speedFrictionRelative * |speed| / mass. A speed of
        // 100 (above 50) loses 70 * 2 * 100 / 100 = 140 per second, while a speed of 10 loses 80 *
        // 2 * 10 / 100 = 16. The comparison uses the signed speed, so negative speeds take the
        // static branch.
        if (rotYSpeed > speedCritical)
        {
            rotSlowDownY = Time.deltaTime * (dynamicFriction * speedFrictionRelative * Mathf.Abs(rotYSpeed) / mass);
        }
        else
        {
            rotSlowDownY = Time.deltaTime * (staticFriction * speedFrictionRelative * Mathf.Abs(rotYSpeed) / mass);
        }

        if (rotXSpeed > speedCritical)
        {
            rotSlowDownX = Time.deltaTime * (dynamicFriction * speedFrictionRelative * Mathf.Abs(rotXSpeed) / mass);
        }
        else
        {
            rotSlowDownX = Time.deltaTime * (staticFriction * speedFrictionRelative * Mathf.Abs(rotXSpeed) / mass);
        }

        // Moving each speed toward zero by a fraction of itself decays it smoothly without
        // flipping its sign at normal frame rates.
        if (rotYSpeed > 0)
        {
            rotYSpeed -= rotSlowDownY;

        }
        else if (rotYSpeed < 0)
        {
            rotYSpeed += rotSlowDownY;

        }

        if (rotXSpeed > 0)
        {
            rotXSpeed -= rotSlowDownX;

        }
        else if (rotXSpeed < 0)
        {
            rotXSpeed += rotSlowDownX;

        }
    }
}
