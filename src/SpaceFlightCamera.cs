/*
 * Orbit camera for space flight. The main camera is reparented under rotatorX, drag input sets
 * pitch and yaw speeds, and Update applies them each frame, mirrors them to SkyCamera and decays
 * them with friction. Zoom input sets a target distance that Update interpolates toward before
 * turning the camera to Target. The constructor stores the instance in mSelf, which the static
 * members read. Pitch, yaw and distance carry over reloads through mOldCamTrans, and a player's
 * first entry uses FitstEnterPos.
 */
using UnityEngine;

public class SpaceFlightCamera : MonoBehaviour
{
    public static Transform m_SkyCamera = null;

    public Vector3 FitstEnterPos;

    public static SpaceFlightCamera mSelf = null;
    public static Vector3 mOldCamTrans = new Vector3();
    public static Vector3 mOldSpaceTrans = new Vector3();
    /// <summary>
    /// Culling mask stored while a battle view blanks this camera.
    /// </summary>
    private static int mCameraLayer = 0;

    public float zoomSpeedPhone = 50f;
    public float zoomSpeedPC = 50f;
    public Transform camRoot;
    public Transform rotatorX;
    public Transform rotatorY;
    public float positionDamping = 30f;
    public float zoomTime = 1f;
    public float xyScale = 3f;
    private float rotYSpeed = 5f;
    private float rotXSpeed = 5f;
    public float camXLimitFloor = 20f;
    public float camXLimitCeiling = 70f;
    public float camYLimitFloor = -360f;
    public float camYLimitCeiling = 360f;
    public float camDistanceFloor = 200f;
    public float camDistanceCeiling = 2500f;
    /// <summary>
    /// Zoom start and end distances, interpolated by Update using mZoomTime.
    /// </summary>
    float mFromZoom;
    float mToZoom;
    public float dynamicFriction = 70f;
    public float staticFriction = 80f;
    public float mass = 100f;
    public float speedCritical = 50f;
    public float speedFrictionRelative = 2f;
    public float sensitiveX = 1f;
    public float sensitiveY = 1f;
    public float dragDeltaFixParam = 1024f;
    public float minDistance = 5f;
    private float mZoomTime;

    private bool m_CanMove = true;
    private bool m_IsRotX = true;
    private bool m_IsRotY = true;

    private Transform mCameraTrans;
    /// <summary>
    /// camRoot's starting local y, the reference used by VisualRangeScale.
    /// </summary>
    private float mDefaultVisualRange;

    public static Vector3 mStaticFirstPos;

    /// <summary>
    /// Each constructed instance replaces mSelf, so the static members act on the latest one.
    /// </summary>
    public SpaceFlightCamera()
    {
        mSelf = this;
    }

    private Transform m_Target;
    public static Transform Target
    {
        get { return mSelf.m_Target; }
        set { mSelf.m_Target = value; }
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

    /// <summary>
    /// Resets the rig's local transform and attaches the main camera to rotatorX. It starts both
    /// zoom ends at camRoot's height and registers the rig as the zoom and fall-through input
    /// target. OnDestroy removes the two battle handlers registered here.
    /// </summary>
    void Start()
    {
        mDefaultVisualRange = camRoot.localPosition.y;

        transform.localScale = new Vector3(1, 1, 1);
        transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        mCameraTrans = Camera.main.transform;
        mCameraTrans.parent = rotatorX;
        mCameraTrans.localRotation = Quaternion.Euler(0, 0, 0);
        mCameraTrans.localPosition = new Vector3(0, camRoot.localPosition.y, 0);

        mFromZoom = camRoot.localPosition.y;
        mToZoom = camRoot.localPosition.y;
        mStaticFirstPos = FitstEnterPos;

        GameInputEx.zoomListener = this.gameObject;
        GameInput.fallThrough = this.gameObject;

        EventMgr.RegisterEvent(EventEnum.OnBattlePlayerShow, OnBattlePlayerShow);
        EventMgr.RegisterEvent(EventEnum.OnBattlePlayerEnd, OnBattlePlayerEnd);
    }

    public Transform TransCache
    {
        get
        {
            if (null == mTransCache)
            {
                mTransCache = transform;
            }
            return mTransCache;
        }
    }
    private Transform mTransCache;

    private void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerShow, OnBattlePlayerShow);
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerEnd, OnBattlePlayerEnd);
    }
    /// <summary>
    /// A camera closer than minDistance restarts the zoom interpolation from mFromZoom; a negative
    /// time is raised to 0.
    /// </summary>
    private void CheckMinDistance()
    {
        if (mCameraTrans.localPosition.z < minDistance)
        {
            mZoomTime = 0;
            
        }
        if (mZoomTime < 0)
        {
            mZoomTime = 0;
        }
    }

    /// <summary>
    /// Rotation runs only while a speed exceeds 0.2 in magnitude, so friction from CalRotationSpeed
    /// brings it to rest. Pitch reaches SkyCamera only while RotateX stayed inside its limits.
    /// mZoomTime is the lerp factor, which Mathf.Lerp clamps to 1. From 500 to 300, after 0.5 s it
    /// gives 400, and with zoomTime 1 the zoom settles after about a second.
    /// </summary>
    void Update()
    {
        if (null != Target)
        {
            if (Mathf.Abs(rotXSpeed) > 0.2f)
            {
                float deltaAngelX = rotXSpeed * Time.deltaTime;
                RotateX(deltaAngelX);

                if (IsRotX)
                {
                    SkyCamera.RotateX(deltaAngelX);
                }

            }

            if (Mathf.Abs(rotYSpeed) > 0.2f)
            {
                float deltaAngelY = rotYSpeed * Time.deltaTime;
                RotateY(deltaAngelY);

                SkyCamera.RotateY(deltaAngelY);
            }
            if (Mathf.Abs(rotXSpeed) > 0.2f || Mathf.Abs(rotYSpeed) > 0.2f)
            {
                CalRotationSpeed();
            }

            CheckMinDistance();
            
            if (mZoomTime <= zoomTime)
            {
                float moveAmount = Mathf.Lerp(mFromZoom, mToZoom, mZoomTime);
                Vector3 localPos = new Vector3(0, 0, moveAmount);
                mCameraTrans.localPosition = localPos;
                mZoomTime += Time.deltaTime;
            }

            mCameraTrans.LookAt(Target);
        }

    }

    /// <summary>
    /// Input is ignored while the guidance mask is open. The delta is scaled to a 1024-wide
    /// reference, so 100 px on a 2048-wide screen becomes 50. Horizontal wins when |x| times
    /// xyScale exceeds |y|, so with 3, a drag of (20, 50) still sets yaw. Speed is that delta
    /// divided by deltaTime, times sensitivity.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.GuidanceMaskUIPath);
        if (null != obj)
        {
            return;
        }
        Vector2 fixedDelta = delta / (float)Screen.width * dragDeltaFixParam;
        if (Mathf.Abs(fixedDelta.x * xyScale) > Mathf.Abs(fixedDelta.y))
        {
            rotYSpeed = (fixedDelta.x / Time.deltaTime) * sensitiveX;
        }
        else
        {
            rotXSpeed = (fixedDelta.y / Time.deltaTime) * sensitiveY;
        }
    }

    /// <summary>
    /// The new target is the previous target, not the current position, minus the scaled wheel
    /// times zoomSpeedPhone, clamped to the distance limits. Example: target 1000 and wheel 10 on a
    /// 1024-wide screen give 1000 - 10 × 50 = 500.
    /// </summary>
    void OnZoom(float wheel)
    {
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.GuidanceMaskUIPath);
        if (null != obj)
        {
            return;
        }
        float fixWheel = wheel / (float)Screen.width * dragDeltaFixParam;
        mFromZoom = mToZoom;
        mToZoom = mToZoom - fixWheel * zoomSpeedPhone;
        mToZoom = Mathf.Clamp(mToZoom, camDistanceFloor, camDistanceCeiling);
        mZoomTime = 0;

    }
  
    /// <summary>
    /// Same as OnZoom but without the screen-width scaling.
    /// </summary>
    void OnScrollWheel(float wheel)
    { 
        GameObject obj = UIMgr.GetInstence().GetUIObject(PathConfig.GuidanceMaskUIPath);
        if (null != obj)
        {
            return;
        }
        mFromZoom = mToZoom;
        mToZoom = mToZoom - wheel * zoomSpeedPC;
        mToZoom = Mathf.Clamp(mToZoom, camDistanceFloor, camDistanceCeiling);
        mZoomTime = 0;
    }

    /// <summary>
    /// A mask of 0 renders nothing. This must pair with OnBattlePlayerEnd, because a second call
    /// before End would store 0 as the mask to restore.
    /// </summary>
    void OnBattlePlayerShow(EventArgEx arg)
    {
        Camera cam = mCameraTrans.GetComponent<Camera>();
        mCameraLayer = cam.cullingMask;
        cam.cullingMask = 0;
    }

    void OnBattlePlayerEnd(EventArgEx arg)
    {
        Camera cam = mCameraTrans.GetComponent<Camera>();
        cam.cullingMask = mCameraLayer;
        mCameraLayer = 0;
    }

    /// <summary>
    /// Adds deltaY times Deg2Rad to the current yaw. With the default ±360 limits, the clamp leaves
    /// the 0–360 Euler value unchanged.
    /// </summary>
    public void RotateY(float deltaY)
    {
        float angleY = 0;
        angleY = rotatorY.localRotation.eulerAngles.y + Mathf.Deg2Rad * deltaY;
        float valueY = Mathf.Clamp(angleY, camYLimitFloor, camYLimitCeiling);

        rotatorY.localRotation = Quaternion.Euler(0, valueY, 0);
    }

    /// <summary>
    /// eulerAngles.x lies in 0–360, so the limits 20 and 70 become the range 290–340. Example: 345
    /// is clamped to 340 and IsRotX turns false, which stops SkyCamera following pitch until the
    /// unclamped angle is back in range.
    /// </summary>
    public void RotateX(float deltaX)
    {
        float angleX = 0;
        angleX = rotatorX.localRotation.eulerAngles.x + Mathf.Deg2Rad * deltaX;
        float valueX = Mathf.Clamp(angleX, 360 - camXLimitCeiling, 360 - camXLimitFloor);
        rotatorX.localRotation = Quaternion.Euler(valueX, 0, 0);

        IsRotX = (angleX <= 360 - camXLimitFloor && angleX >= 360 - camXLimitCeiling);
    }

    /// <summary>
    /// Per-frame slowdown is deltaTime × friction × speedFrictionRelative × |speed| / mass, using
    /// dynamicFriction above speedCritical and staticFriction otherwise. Example: speed 100 and
    /// deltaTime 0.02 give 0.02 × 70 × 2 × 100 / 100 = 2.8, leaving 97.2. The threshold test uses
    /// the signed speed, so negative speeds take staticFriction.
    /// </summary>
    void CalRotationSpeed()
    {
        float deltAngelX = 0f;
        float deltaAngelY = 0f;

        if (rotYSpeed > speedCritical)
        {
            deltaAngelY = Time.deltaTime * (dynamicFriction * speedFrictionRelative * Mathf.Abs(rotYSpeed) / mass);
        }
        else
        {
            deltaAngelY = Time.deltaTime * (staticFriction * speedFrictionRelative * Mathf.Abs(rotYSpeed) / mass);
        }

        if (rotXSpeed > speedCritical)
        {
            deltAngelX = Time.deltaTime * (dynamicFriction * (speedFrictionRelative * Mathf.Abs(rotXSpeed)) / mass);

        }
        else
        {
            deltAngelX = Time.deltaTime * (staticFriction * (speedFrictionRelative * Mathf.Abs(rotXSpeed)) / mass);
        }

        if (rotYSpeed > 0f)
        {
            rotYSpeed = rotYSpeed - deltaAngelY;
        }
        else if (rotYSpeed < 0)
        {
            rotYSpeed = rotYSpeed + deltaAngelY;
        }

        if (rotXSpeed > 0f)
        {
            rotXSpeed = rotXSpeed - deltAngelX;
        }
        else if (rotXSpeed < 0f)
        {
            rotXSpeed = rotXSpeed + deltAngelX;
        }

    }

    /// <summary>
    /// Static entry for drag input; it needs an instance in mSelf.
    /// </summary>
    public static void MoveEvent(Vector2 delta)
    {
        mSelf.OnDrag(delta);
    }

    public static Camera NavigateCamera
    {
        get
        {
            return mSelf.mCameraTrans.GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Camera distance relative to camRoot's starting height.
    /// </summary>
    public static float VisualRangeScale
    {
        get 
        {
            return mSelf.mCameraTrans.localPosition.z / mSelf.mDefaultVisualRange;
        }
    }

    //加载相机位置
    public static void LoadCameraPos()
    {
        // The PlayerPrefs key is the player GUID. "1" marks a first entry, which applies
        // FitstEnterPos and stores "0" so it happens once. Otherwise the saved pose is restored
        // when one exists and an instance is alive.
        string isFirst = PlayerPrefs.GetString(Player.PlayerBase.muGUID.ToString());
        if (isFirst == "1")
        {
            SetCameraData(mStaticFirstPos);
            PlayerPrefs.SetString(Player.PlayerBase.muGUID.ToString(), "0");
        }
        else if (mOldCamTrans != Vector3.zero && mSelf != null)
        {
            mSelf.rotatorX.localRotation = Quaternion.Euler(new Vector3(mOldCamTrans.x, 0, 0));
            mSelf.rotatorY.localRotation = Quaternion.Euler(new Vector3(0, mOldCamTrans.y, 0));
            Camera.main.transform.localPosition = new Vector3(0,0,mOldCamTrans.z);

            mSelf.mFromZoom = mOldCamTrans.z;
            mSelf.mToZoom = mOldCamTrans.z;
        }
    }

    //保存相机位置
    public static void SaveCameraPos()
    {
        // Without an instance, the previously saved values stay as they are.
        if(null != mSelf)
        {
            mOldCamTrans.x = mSelf.rotatorX.localRotation.eulerAngles.x;
            mOldCamTrans.y = mSelf.rotatorY.localRotation.eulerAngles.y;
            mOldCamTrans.z = Camera.main.transform.localPosition.z;
        }
    }

    //获取相机位置
    public static Vector3 GetCameraData()
    {
        // Requires an instance in mSelf.
        Vector3 pos = new Vector3(mSelf.rotatorX.localRotation.eulerAngles.x,
                                  mSelf.rotatorY.localRotation.eulerAngles.y,
                                  Camera.main.transform.localPosition.z);
        return pos;
    }

    //设置相机位置
    public static void SetCameraData(Vector3 target)
    {
        // A zero vector is ignored. Without an instance, the values are kept in mOldCamTrans for a
        // later LoadCameraPos.
        if (target == Vector3.zero)
            return;

        if (mSelf == null)
        {
            mOldCamTrans.x = target.x;
            mOldCamTrans.y = target.y;
            mOldCamTrans.z = target.z;
            return;
        }

        mSelf.rotatorX.localRotation = Quaternion.Euler(new Vector3(target.x, 0, 0));
        mSelf.rotatorY.localRotation = Quaternion.Euler(new Vector3(0, target.y, 0));
        Camera.main.transform.localPosition = new Vector3(0, 0, target.z);
        mSelf.mFromZoom = target.z;
        mSelf.mToZoom = target.z;
    }

    public static Transform SFCamTrans
    {
        get
        {
            // Returns null when no instance exists.
            if (null != mSelf)
            {
                return mSelf.TransCache;
            }
            return null;
        }
    }
}
