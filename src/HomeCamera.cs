/*
 * Drives the home scene camera rig. Start parents the scene camera under this object and sets its
 * starting angle and distance. After that, ScrollWheel moves the camera's local z within
 * mfMaxCameraZ of mfInitCameraZ, and OnMove and OnDrag pan mLookAt inside bounds that widen as the
 * camera gets closer. The static HomeCameraType state decides which input is handled. SetLookAtPos
 * and SetLookAtPosAndRot set that state and run tweens through mAnim, and LookAtMoveEnd returns
 * Moveing to Idle. A press deadline checked in Update shows building name tips after a long press.
 */
using UnityEngine;

public class HomeCamera : MonoBehaviour
{
    public SubPanelAnimation mAnim;
    public GameObject mLookAt;
    public GameObject mCamera;
    /// <summary>
    /// Zoom step per wheel unit for touch zoom; mCameraRoSpeedZ_Win replaces it when ScrollWheel is
    /// called with bWindos true.
    /// </summary>
    public float mCameraRoSpeedZ = 2f;
    public float mCameraRoSpeedZ_Win = 20f;
    public int mBeginRoX = 45;
    /// <summary>
    /// Pitch (x euler) that SetLookAtPosAndRot tweens mLookAt to.
    /// </summary>
    public int mEndRoX = 90;
    public int mAngleY = 90;
    /// <summary>
    /// MoveCanera uses mMoveSpeed - (MaxZ/CurrentZ) * mMoveRatio as its pan speed. With defaults
    /// and the camera at the initial distance, that is 30 - 1 * 0.1 = 29.9; at half that distance
    /// it is 30 - 2 * 0.1 = 29.8.
    /// </summary>
    public float mMoveSpeed = 30;
    public float mMoveRatio = 0.1f;
    /// <summary>
    /// Base half extents of the pan area for mLookAt's x (mfMaxCameraX) and z (mfMaxCameraY);
    /// MoveCanera and WheelMove scale them by zoom.
    /// </summary>
    public float mfMaxCameraX;
    public float mfMaxCameraY;
    /// <summary>
    /// Largest distance the camera z may move from mfInitCameraZ in either direction. With
    /// defaults, ScrollWheel keeps z in [-800, -400].
    /// </summary>
    public float mfMaxCameraZ = 200f;
    public float mfInitCameraX;
    public float mfInitCameraY;
    public float mfInitCameraZ = -600f;
    public float mfInitEditCameraZ = -300f;
    /// <summary>
    /// Duration of the camera z tween started by TweenPosCameraZ.
    /// </summary>
    public float mfInitEditCameraTimeZ = 0.5f;
    public float mfInitCameraAngX = 45f;
    public float mfInitCameraAngY = 1.5f;
    public float mfInitCameraAngZ;
    /// <summary>
    /// Per-wheel-unit nudge that WheelMove applies to mLookAt on an axis where it sits past the
    /// zoomed bound.
    /// </summary>
    public float mfwheelMoveX = 0.25f;
    public float mfwheelMoveZ = 1f;
    /// <summary>
    /// Drag deltas are divided by Screen.width and multiplied by this, so a swipe moves the same
    /// amount at any resolution. For example, 100 px on a 2048-wide screen gives 100 / 2048 * 1024
    /// = 50.
    /// </summary>
    public float dragDeltaFixParam = 1024f;
    // show build names when the home is pressed long enough
    long mPressEndTime;
    public float mfPressTime = 0.5f;

    /// <summary>
    /// When true, Start and SetLookAtPosAndRot place the camera at the far limit mfInitCameraZ -
    /// mfMaxCameraZ (-800 with defaults) instead of mfInitCameraZ.
    /// </summary>
    public bool mbInitMaxCameraZ = true;

    /// <summary>
    /// Static, so every HomeCamera shares one state; Start resets it to Idle.
    /// </summary>
    static HomeCameraType mType = HomeCameraType.HomeCamera_Idle;

    public static HomeCameraType Type
    {
        get { return mType; }
        set { mType = value; }
    }
    // Use this for initialization
    void Start ()
    {
        // CanShowBuildNameTips later requires the move and zoom listeners set here to be non-null.
        GameInput.fallThrough = mLookAt;
        GameInputEx.zoomListener = mLookAt;
        GameInputEx.moveListener = mLookAt;
        gameObject.transform.localEulerAngles = new Vector3(mfInitCameraAngX, 
                                                            mfInitCameraAngY, 
                                                            mfInitCameraAngZ);
        // Parenting makes the scene camera's localPosition relative to this rotated rig, which
        // ScrollWheel, MoveCanera and WheelMove all read.
        Game.SceneCameraTransform.parent = gameObject.transform;
        Game.SceneCameraTransform.localScale = Vector3.one;
        Game.SceneCameraTransform.localEulerAngles = Vector3.one;
        // With defaults and the flag set, fZ = -600 + (-200) = -800.
        float fZ = mbInitMaxCameraZ ? (mfInitCameraZ + (-mfMaxCameraZ)) : mfInitCameraZ;
        Game.SceneCameraTransform.localPosition = new Vector3(mfInitCameraX,
                                                              mfInitCameraY,
                                                              fZ);
        // HomeCameraHland reaches this instance through Home.mHomeCamera.
        Home.mLookAtCamer = gameObject;
        Home.mHomeCamera = gameObject.GetComponent<HomeCamera>();
        
        Type = HomeCameraType.HomeCamera_Idle;
    }

    // Update is called once per frame
    void Update()
    {
        // The deadline is cleared before anything else, so the tips fire at most once per press,
        // and only if CanShowBuildNameTips still allows them at that moment.
        if (mPressEndTime > 0 && TimeUtil.TickCount >= mPressEndTime)
        {
            mPressEndTime = 0;
            if (!CanShowBuildNameTips())
                return;
            if (BuildFinishUI_List.mBuildFinishUI != null)
            {
                BuildFinishUI_List.mBuildFinishUI.MoveShowBuildName(true);
            }
        }

        // Hides tips that are showing (state 1) once no touches remain.
        if (Input.touchCount == 0 &&
            BuildFinishUI_List.mBuildFinishUI != null &&
            BuildFinishUI_List.mBuildFinishUI.BuildNameTipsState == 1)
        {
            BuildFinishUI_List.mBuildFinishUI.MoveShowBuildName(false);
        }

        if (Type == HomeCameraType.HomeCamera_NoDoing)
            return;
    }

    public void ScrollWheel(float wheel, bool bWindos)
    {
        if (!CheckOperateCamera())
        {
            return;
        }
        // Positive sc moves the camera toward +z. The limit is checked only on the side it moves
        // toward. Example: init -600, max 200, z -420, sc +30 gives -390; since -390 - (-600) =
        // 210 >= 200, z becomes -400.
        float sc = wheel * mCameraRoSpeedZ;
        if (bWindos)
            sc = wheel * mCameraRoSpeedZ_Win;
        Vector3 vec = Game.SceneCameraTransform.localPosition;
        vec.z += sc;
        if (sc > 0)
        {
            if (vec.z - mfInitCameraZ >= mfMaxCameraZ)
            {
                vec.z = mfInitCameraZ + mfMaxCameraZ;
    
            }
        }
        else
        {
            if (mfInitCameraZ - vec.z >= mfMaxCameraZ)
            {
                vec.z = mfInitCameraZ + (-mfMaxCameraZ);
            }
        }
        Game.SceneCameraTransform.localPosition = vec;
        // After a zoom, visible tips are shown again so they follow the view; otherwise in
        // OverlookIdle the edit name labels are repositioned.
        if (BuildFinishUI_List.mBuildFinishUI != null)
        {
            if (BuildFinishUI_List.mBuildFinishUI.BuildNameTipsState == 1)
            {
                 BuildFinishUI_List.mBuildFinishUI.MoveShowBuildName(true);
            }
            else
            {
                if(Type == HomeCameraType.HomeCamera_OverlookIdle)
                    BuildFinishUI_List.mBuildFinishUI.UpdateEditBuildNamePos();
            }
        }
    }

    // build name tips control
    public void OnPress(bool press)
    {
        if (BuildFinishUI_List.mBuildFinishUI == null)
        {
            mPressEndTime = 0;
            return;
        }
        if (press)
        {
            // With mfPressTime 0.5 the deadline is TickCount + 500; a release clears it and hides
            // the tips.
            if (CanShowBuildNameTips())
                mPressEndTime = TimeUtil.TickCount + (long)(mfPressTime * 1000f);
            else
                mPressEndTime = 0;
        }
        else
        {
            mPressEndTime = 0;
            BuildFinishUI_List.mBuildFinishUI.MoveShowBuildName(false);
        }
    }

    void OnDrag(Vector2 delta)
    {
        // Drag pans only in OverlookIdle, and OnMove pans only outside it, so exactly one of them
        // handles a pan in any state.
        if (Type != HomeCameraType.HomeCamera_OverlookIdle)
            return;
        Vector2 dragDelta = delta / Screen.width * dragDeltaFixParam;
        MoveCanerEx(dragDelta);
    }

    public void OnMove(Vector2 delta)
    {
        if (Type == HomeCameraType.HomeCamera_OverlookIdle)
            return ;
        Vector2 dragDelta = delta / Screen.width * dragDeltaFixParam;
        MoveCanera(dragDelta);
        if(BuildFinishUI_List.mBuildFinishUI == null)
            return ;
        // Tips are re-shown after each move so they track the new view.
        BuildFinishUI_List.mBuildFinishUI.MoveShowBuildName(true);
    }

    public void MoveCanerEx(Vector2 delta)
    {
        MoveCanera(delta);
        if (BuildFinishUI_List.mBuildFinishUI == null)
            return;
        BuildFinishUI_List.mBuildFinishUI.UpdateEditBuildNamePos();
    }

    /// <summary>
    /// Pans mLookAt by delta scaled by a zoom-dependent speed, inside a soft bound (fx, fz) and a
    /// hard outer bound (fxMore, fzMore) that CameraMoveEx enforces.
    /// </summary>
    public void MoveCanera(Vector2 delta)
    {
        if (!CheckOperateCamera())
        {
            return;
        }
        Vector3 vec = Game.SceneCameraTransform.localPosition;
        float fx = 0f;
        float fz = 0f;
        // CurrentZ and MaxZ are absolute distances, so the ratios below work with the negative z
        // values the camera uses.
        float CurrentZ = vec.z < 0.0f ? 0 - vec.z : vec.z;
        float MaxZ = mfInitCameraZ < 0.0f ? 0 - mfInitCameraZ : mfInitCameraZ;
        // At the initial distance or closer, the bounds grow as the camera approaches:
        // mfMaxCameraX 300, MaxZ 600, CurrentZ 400 gives fx = 1.5 * 200 + 316 = 616. Farther out,
        // they shrink toward the base: CurrentZ 800 gives 1.333 * 100 + 316 ≈ 449.
        if (vec.z >= mfInitCameraZ)
        {
            fx = (MaxZ/CurrentZ)*(mfMaxCameraX/1.5f) + (mfMaxCameraX + 16);
            fz = (MaxZ/CurrentZ)*(mfMaxCameraY/1.5f) + (mfMaxCameraY + 16);
        }
        else
        {
            fx = (CurrentZ/MaxZ)*(mfMaxCameraX/3.0f) + (mfMaxCameraX + 16);
            fz = (CurrentZ / MaxZ) * (mfMaxCameraY / 3.0f) + (mfMaxCameraY + 16); 
        }


        // Outer bound, using the closest allowed distance MaxZ - mfMaxCameraZ. With 600 and 200
        // that is 1.5 * 200 + 326 = 626, slightly beyond the soft bound at that zoom.
        float fxMore = ( MaxZ/( MaxZ - mfMaxCameraZ) ) * (mfMaxCameraX/1.5f) + (mfMaxCameraX + 26);
        float fzMore = (MaxZ / (MaxZ - mfMaxCameraZ)) * (mfMaxCameraY / 1.5f) + (mfMaxCameraY + 26); 

        float moveSpeed = mMoveSpeed;
        // Treats a zero distance as the initial one so the speed ratio never divides by zero.
        CurrentZ = (CurrentZ == 0) ? MaxZ : CurrentZ;
        moveSpeed -= (MaxZ / CurrentZ) * mMoveRatio;

        float x = -delta.x * moveSpeed;
        float z = -delta.y * moveSpeed;

        // Only mLookAt's yaw is kept, so a pan stays on the horizontal plane whatever the pitch,
        // and moves relative to the facing direction.
        Vector3 eulerAngles = mLookAt.transform.localEulerAngles;
        eulerAngles.x = 0f;
        eulerAngles.z = 0f;
        Quaternion quat = Quaternion.Euler(eulerAngles);

        Vector3 newPos = mLookAt.transform.localPosition;
        Vector3 curPos = quat*new Vector3(x, 0, z) + newPos;
        Vector3 SPos = curPos - newPos;

        bool bMove = false;

        // Whenever this condition holds, the candidate goes to CameraMoveEx; the per-axis branches
        // below run only when it does not.
        if (curPos.x >= fx || curPos.x <= -fx
            || curPos.z >= fz || curPos.z <= fz)
        {
            CameraMoveEx(newPos, curPos, fxMore, fzMore, fx, fz);
            return;
        }
        // On an x overflow the x part of the step is dropped, so the pan slides along z, unless
        // that also leaves the bound.
        if (curPos.x >= fx || curPos.x <= -fx)
        {
            SPos.x = 0;
            SPos = SPos + newPos;
            if (SPos.z >= fz || SPos.z <= -fz)
            {
                CameraMoveEx(newPos, curPos, fxMore, fzMore, fx, fz);
                return;
            }
            else
            {
                mLookAt.transform.localPosition = SPos;
                curPos = SPos;
                bMove = true;
            }
            
        }
        if (curPos.z >= fz || curPos.z <= -fz)
        {
            SPos.z = 0;
            SPos = SPos + newPos;
            if (SPos.x >= fz || SPos.x <= -fz)
            {
                CameraMoveEx(newPos, curPos, fxMore, fzMore, fx, fz);
                return;
            }
            else
            {
                mLookAt.transform.localPosition = SPos;
                bMove = true;
            }
        }
        // Neither branch moved the target, so the full candidate is applied.
        if (!bMove)
            mLookAt.transform.localPosition = curPos;
    }

    /// <summary>
    /// curPos is the current position and newPos1 the candidate. A candidate past the outer bound
    /// on either axis is dropped. Between the soft and outer bound, an axis may only move back
    /// toward the centre. Example: DisX 449, DisMaxX 626, current x 460. A candidate of 470 keeps x
    /// at 460, while 450 is accepted.
    /// </summary>
    void CameraMoveEx(Vector3 curPos, Vector3 newPos1, float DisMaxX, float DisMaxZ, float DisX, float DisZ)
    {
        if(newPos1.x <= -DisMaxX || newPos1.x >= DisMaxX)
            return;
        if(newPos1.z <= -DisMaxZ || newPos1.z >= DisMaxZ)
            return;
        if (newPos1.x <= -DisX && newPos1.x < curPos.x)
        {
            newPos1.x = curPos.x;
        }
        if (newPos1.x >= DisX && newPos1.x > curPos.x)
        {
            newPos1.x = curPos.x;
        }
        if (newPos1.z <= -DisZ && newPos1.z < curPos.z)
        {
            newPos1.z = curPos.z;
        }
        if (newPos1.z >= DisZ && newPos1.z > curPos.z)
        {
            newPos1.z = curPos.z;
        }
        mLookAt.transform.localPosition = newPos1;
    }

    public bool SetLookAtPos(Vector3 pos)
    {
        // Returns false without moving when a look-at tween is already running.
        if (Type == HomeCameraType.HomeCamera_Moveing)
            return false;
        // The int casts truncate toward zero, so targets within the same whole unit on both x and
        // z (for example 3.1 and 3.9) count as no move.
        if ((int)pos.x == (int)mLookAt.transform.localPosition.x)
        {
            if ((int) pos.z == (int) mLookAt.transform.localPosition.z)
                return false;
        }

        if (Type == HomeCameraType.HomeCamera_Overlooking
            || Type == HomeCameraType.HomeCamera_Normaling
            || Type == HomeCameraType.HomeCamera_Rotate_Beginging)
        {
             return false;
        }
        
        // Moveing blocks CheckOperateCamera until LookAtMoveEnd; the rotation tween's from and to
        // are equal, so only the position animates, with y forced to 0.
        Type = HomeCameraType.HomeCamera_Moveing;
        mAnim.mInRotation.from = mLookAt.transform.localEulerAngles;
        mAnim.mInRotation.to = mLookAt.transform.localEulerAngles;
        mAnim.mIn.from = mLookAt.transform.localPosition;
        mAnim.mIn.to = new Vector3(pos.x, 0, pos.z);
        mAnim.In();
        return true;
    }

    // The look-at tween (mAnim.mIn) has ended: the camera takes input again.
    void LookAtMoveEnd()
    {
        if (Type == HomeCameraType.HomeCamera_Moveing)
            Type = HomeCameraType.HomeCamera_Idle;
    }

    /// <summary>
    /// Starts the overlook transition unconditionally: pitch tweens to mEndRoX, yaw is kept and
    /// roll zeroed, the target moves to pos, and the camera z tweens back to its starting distance.
    /// </summary>
    public void SetLookAtPosAndRot(Vector3 pos)
    {
        Type = HomeCameraType.HomeCamera_Overlooking;
        mAnim.mInRotation.from = new Vector3(mLookAt.transform.localEulerAngles.x, mLookAt.transform.localEulerAngles.y, 0);
        mAnim.mInRotation.to = new Vector3(mEndRoX, mLookAt.transform.localEulerAngles.y, 0);
        mAnim.mIn.from = mLookAt.transform.localPosition;
        mAnim.mIn.to = new Vector3(pos.x, 0, pos.z);
        mAnim.In();
        TweenPosCameraZ(mbInitMaxCameraZ ? (mfInitCameraZ + (-mfMaxCameraZ)) : mfInitCameraZ);
    }

    /// <summary>
    /// Checks run in order: a running look-at tween, then the guidance mask UI, then the currency
    /// UI, and then the curtain. The first of the two UI objects that exists decides alone: active
    /// blocks camera input, inactive allows it.
    /// </summary>
    private bool CheckOperateCamera()
    {
        if (Type == HomeCameraType.HomeCamera_Moveing)
        {
            return false;
        }

        var tutr = UIMgr.GetInstence().GetUIObject(PathConfig.GuidanceMaskUIPath);
        if (null != tutr)
        {
            if (!tutr.activeSelf)
            {
                Debug.LogError("ERROR: CheckOperateCamera GuidanceMaskUIPath ");
                return true;
            }
            return false;
        }
        var tCurrency = UIMgr.GetInstence().GetUIObject(PathConfig.CurrencyExPrefab);
        if (null != tCurrency)
        {
            if (!tCurrency.activeSelf)
            {
                Debug.LogError("ERROR: CheckOperateCamera CurrencyExPrefab ");
                return true;
            }
            return false;
        }
        
        if(Curtain.IsShow)
            return false;
        return true;
    }
    /// <summary>
    /// Runs only at or inside the initial distance. Where mLookAt sits past the bound (without the
    /// +16 margin used by MoveCanera) on an axis, it moves by wheel times the axis factor. On the
    /// positive side the sign follows wheel, on the negative side it is reversed, and the step is
    /// rotated by the rig's yaw.
    /// </summary>
    private void WheelMove(float wheel)
    {
        float fx = 0f;
        float fz = 0f;
        float fxMore = 0f;
        float fzMore = 0f;
        Vector3 vec = Game.SceneCameraTransform.localPosition;
        float CurrentZ = vec.z < 0.0f ? 0 - vec.z : vec.z;
        float MaxZ = mfInitCameraZ < 0.0f ? 0 - mfInitCameraZ : mfInitCameraZ;
        if (vec.z >= mfInitCameraZ)
        {
            fx = (MaxZ / CurrentZ) * (mfMaxCameraX / 1.5f) + mfMaxCameraX;
            fz = (MaxZ / CurrentZ) * (mfMaxCameraY / 1.5f) + mfMaxCameraY;
        }
        else
        {
            return;
        }
        float HMoveX = 0;
        float HMoveZ = 0;
        if (mLookAt.transform.localPosition.x >= fx)
        {
            HMoveX = wheel * mfwheelMoveX;  
        }
        if (mLookAt.transform.localPosition.z >= fz)
        {
            HMoveZ = wheel * mfwheelMoveZ;
        }

        if (mLookAt.transform.localPosition.x <= -fx)
        {
            HMoveX = -wheel * mfwheelMoveX;
        }
        if (mLookAt.transform.localPosition.z <= -fz)
        {
            HMoveZ = -wheel * mfwheelMoveZ;
        }
        Vector3 eulerAngles = mLookAt.transform.localEulerAngles;
        eulerAngles.x = 0f;
        eulerAngles.z = 0f;
        Quaternion quat = Quaternion.Euler(eulerAngles);

        Vector3 HMove = quat * new Vector3(HMoveX, 0, HMoveZ);
        mLookAt.transform.localPosition += HMove;
    }

    /// <summary>
    /// Tweens only the camera's z over mfInitEditCameraTimeZ. Reset before Play restarts from the
    /// current position, and TweenPosEnd destroys the component when the tween finishes, so each
    /// call works with a fresh or reused TweenPosition.
    /// </summary>
    void TweenPosCameraZ(float toZ)
    {
        TweenPosition pos = null;
        if (Game.SceneCameraTransform.gameObject.GetComponent<TweenPosition>() == null)
        {
            Game.SceneCameraTransform.gameObject.AddComponent<TweenPosition>();
        }
        pos = Game.SceneCameraTransform.gameObject.GetComponent<TweenPosition>();
        pos.from = Game.SceneCameraTransform.localPosition;
        pos.to = new Vector3(Game.SceneCameraTransform.localPosition.x,Game.SceneCameraTransform.localPosition.y,toZ);
        pos.enabled = true;
        pos.duration = mfInitEditCameraTimeZ;
        pos.eventReceiver = gameObject;
        pos.callWhenFinished = "TweenPosEnd";
        pos.Reset();
        pos.Play(true);
    }
    void TweenPosEnd()
    {
        GameObject.Destroy(Game.SceneCameraTransform.gameObject.GetComponent<TweenPosition>());

    }

    /// <summary>
    /// Tips are blocked while the function button list is visible or while either input listener is
    /// unset.
    /// </summary>
    private bool CanShowBuildNameTips()
    {  
        HomeUIBase baseFunUI = HomeUIBase.GetHomeUIBase(HomeUIType.FunBtnList);
        if (null != baseFunUI && baseFunUI.gameObject.activeSelf)
        {
            return false;
        } 
        else if (null == GameInputEx.moveListener || null == GameInputEx.zoomListener)
        {
            return false;
        }

        return true;
    }
}
