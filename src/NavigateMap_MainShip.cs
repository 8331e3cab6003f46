/*
 * Places and animates the main ship icon on the navigation map. World positions become map
 * coordinates by dividing by 4 and taking X and Z as map X and Y. Sail and transmit events from
 * EventMgr, registered only while enabled, start or stop a TweenPosition from the current spot to
 * the target's map position. While sailing, Update redraws the route line and heading every frame.
 * mBeginPos and mTargetPos are shared by the tween setup, the line drawing and the event handlers.
 */
using UnityEngine;

public class NavigateMap_MainShip : MonoBehaviour {
    public UISprite mNaviLine;
    private float mSailedTime;
    private Vector2 mBeginPos = Vector2.zero;
    private Vector2 mTargetPos = Vector2.zero;
    private TweenPosition mPosMover;
    /// <summary>
    /// Static, so the position saved on disable is shared by every instance and outlives this one.
    /// </summary>
    private static Vector3 mLastPosition = new Vector3();
    public Vector3 LastPosition { get { return mLastPosition; } }
    public float sailStrength = 2.0f;

    /// <summary>
    /// InitMainShipPos runs before the tween is fetched and before the drag layer is centred, so
    /// both use the rebuilt position. Sailing resumes only when IsNearMonster reports that the ship
    /// is not yet within the target's radius.
    /// </summary>
    void Start()
    {
        InitMainShipPos();
        mPosMover = GetComponent<TweenPosition>();

        SetDragToMainShip();

        //如果正在航行,并且还没到目的地
        if (SpaceFlight.IsSailing && IsNearMonster())
        {
            OnSailStart(null);
        }
    }

    /// <summary>
    /// Returns false only in the space scene with a target set and the ship's world position within
    /// the target's Radius. Outside the space scene, or with no target, it returns true.
    /// </summary>
    private bool IsNearMonster()
    {
        if (!SpaceFlight.IsSpaceScene)
            return true;

        int targeDeplID = Player.TargetID;

        if (targeDeplID <= 0)
            return true;

        MapDeployField mTargetField = Table<MapDeployField>.GetField(targeDeplID);

        Vector3 posA =  SpaceFlight.MainShipPos;
        Vector3 posB = mTargetField.pos;
        float dis = Vector3.Distance(posA, posB);
        if (dis <= mTargetField.Radius)
        {
            return false;
        }

        return true;
    }


    void OnEnable()
    {
        RegisterEvents();
    }

    void OnDisable()
    {
        UnRegisterEvents();

        mLastPosition = transform.localPosition;
    }


   Vector2 mMovingPos = Vector2.zero;

   public Vector3 MovingPos
   {
       get { return mMovingPos;  }
   }

    /// <summary>
    /// Only on resume: the ship may have moved while paused, so the position is rebuilt from current
    /// state, and the tween too while sailing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            return;

        InitMainShipPos();
        if (SpaceFlight.IsSailing)
            ReDrawWidgets();
    }

    void Update()
    {
        if (SpaceFlight.IsSailing)
        {
            // The line and heading follow the tweened transform each frame, not mBeginPos.
            Vector2 nowPos = new Vector2(transform.localPosition.x, transform.localPosition.y);
            DrawNaviLine(nowPos, mTargetPos);
            SetDirection(nowPos, mTargetPos);
        }
    }

    void SetDragToMainShip()
    {
        NavigateMap_DragLayer.DragToMainShip(new Vector2(transform.localPosition.x, transform.localPosition.y));
    }

    /// <summary>
    /// Refreshes the flight's ship position and moves the icon there. When not sailing and a target
    /// is set, the icon goes to the target's map position instead. Example: a world position of
    /// (400, 0, -200) maps to (100, -50).
    /// </summary>
    public void InitMainShipPos()
    {
        SpaceFlight.UpdateShipPos();

        Vector3 screenPingPos = SpaceFlight.MainShipPos / 4f;

        Vector3 nmapUIPos = new Vector3(screenPingPos.x, screenPingPos.z, transform.localPosition.z);
        transform.localPosition = nmapUIPos;
        mBeginPos = transform.localPosition;

        mMovingPos = mBeginPos;

        if (!SpaceFlight.IsSailing)
        {
            //设置目标点
            if (Player.TargetID > 0)
            {
                Vector2 targetPos = NavigateMap.TargetMapPos(Player.TargetID);
                transform.localPosition = new Vector3(targetPos.x, targetPos.y, transform.localPosition.z);
                mBeginPos = transform.localPosition;
                mMovingPos = mBeginPos;
            }
        }

    }

    /// <summary>
    /// Stretches the line sprite along its X scale to the distance (at least 1), centres it between
    /// the points and rotates it. Vector2.Angle gives 0 to 180 degrees, so the reference is +X when
    /// the target lies above and -X otherwise. A line looks the same when turned 180 degrees: from
    /// (0,0) to (1,-1) measures 135 degrees against -X, the same line as -45.
    /// </summary>
    void DrawNaviLine(Vector2 fromP, Vector2 toP)
    {
        float dis = Vector2.Distance(fromP, toP);

        Vector3 oldScale = mNaviLine.transform.localScale;

        if (dis < 1.0f)
            dis = 1.0f;

        // The Y and Z scales are kept but raised to at least 1.
        float scaleY = oldScale.y > 1 ? oldScale.y : 1;
        float scaleZ = oldScale.z > 1 ? oldScale.z : 1;

        mNaviLine.transform.localScale = new Vector3(dis, scaleY, scaleZ);
        Vector2 centerP = (fromP + toP) / 2;
        mNaviLine.transform.localPosition = new Vector3(centerP.x, centerP.y, mNaviLine.transform.localPosition.z);

        float angleSign = (toP - fromP).y;
        Vector2 standardV;

        if (angleSign > 0)
        {
            standardV = Vector2.right;
        }
        else
        {
            standardV = -Vector2.right;
        }

        float angle = Vector2.Angle(toP - fromP, standardV);
        mNaviLine.transform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    /// <summary>
    /// Rebuilds the tween after a resume, from mBeginPos (just reset by InitMainShipPos) to the
    /// target, lasting the time from GetSailTime. The route line is hidden below 1.2 seconds, while
    /// OnSailStart uses 1.0.
    /// </summary>
    void ReDrawWidgets()
    {
        mSailedTime = SpaceFlight.GetSailTime((uint)Player.TargetID);
        mTargetPos = NavigateMap.TargetMapPos(Player.TargetID);

        mPosMover.from = new Vector3(mBeginPos.x, mBeginPos.y, transform.localPosition.z);
        mPosMover.to = new Vector3(mTargetPos.x, mTargetPos.y, transform.localPosition.z);
        mPosMover.duration = mSailedTime;

        mPosMover.Reset();
        mPosMover.Play(true);

        //drawNaviLine
        Vector2 nowPos = new Vector2(transform.localPosition.x, transform.localPosition.y);

        if (mSailedTime < 1.2f)
        {
            mNaviLine.gameObject.SetActive(false);
        }
        else
        {
            DrawNaviLine(nowPos, mTargetPos);   //航行时才画
        }
        SetDirection(nowPos, mTargetPos);
    }

    void SetDirection(Vector2 from,Vector2 to)
    {
        float angle = MapLookAt(from, to);
        transform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    void SetTargetPos(int targetID)
    {
        mTargetPos = NavigateMap.TargetMapPos(targetID);
    }


    /// <summary>
    /// Starts the tween from the icon's current spot to the target's map position, with GetSailTime
    /// as the duration. The line is shown only when that time exceeds 1 second.
    /// </summary>
    void OnSailStart(EventArgEx arg)
    {
        mBeginPos = new Vector2(transform.localPosition.x, transform.localPosition.y);
        mSailedTime = SpaceFlight.GetSailTime((uint)Player.TargetID);

        if (mSailedTime > 1.0f)
        {
            mNaviLine.gameObject.SetActive(true);
        }
        else
        {
            mNaviLine.gameObject.SetActive(false);
        }

        mTargetPos = NavigateMap.TargetMapPos(Player.TargetID);

        mPosMover.from = new Vector3(mBeginPos.x, mBeginPos.y, transform.localPosition.z);
        mPosMover.to = new Vector3(mTargetPos.x, mTargetPos.y, transform.localPosition.z);
        mPosMover.duration = mSailedTime;

        mPosMover.Reset();
        mPosMover.Play(true);

        SetDirection(mBeginPos, mTargetPos);     //朝向
    }

    /// <summary>
    /// Hides the line and collapses both the start and the target onto the current spot.
    /// </summary>
    void OnSailEnd(EventArgEx arg)
    {
        mNaviLine.gameObject.SetActive(false);
        mBeginPos = new Vector2(transform.localPosition.x, transform.localPosition.y);
        mTargetPos = mBeginPos;
    }

    /// <summary>
    /// Disabling the tween freezes the icon where it is for the transmit.
    /// </summary>
    void OnTransmitStart(EventArgEx arg)
    {
        mNaviLine.gameObject.SetActive(false);
        mBeginPos = new Vector2(transform.localPosition.x, transform.localPosition.y);
        mPosMover.enabled = false;
    }

    /// <summary>
    /// After the transmit, the icon is rebuilt from the flight's current ship position.
    /// </summary>
    void OnTransmitEnd(EventArgEx arg)
    {
        mNaviLine.gameObject.SetActive(false);
        InitMainShipPos();
    }


    void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnSailStart, OnSailStart);
        EventMgr.RegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
        EventMgr.RegisterEvent(EventEnum.OnTransmitStart, OnTransmitStart);
        EventMgr.RegisterEvent(EventEnum.OnTransmitEnd, OnTransmitEnd);
    }

    void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnSailStart, OnSailStart);
        EventMgr.UnRegisterEvent(EventEnum.OnSailEnd, OnSailEnd);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitStart, OnTransmitStart);
        EventMgr.UnRegisterEvent(EventEnum.OnTransmitEnd, OnTransmitEnd);
    }



    /// <summary>
    /// Returns a Z rotation that turns the sprite's up axis (0,1) toward the target. Vector2.Angle
    /// is unsigned, so when the offset has positive X the angle becomes 360 minus it. Example: a
    /// target straight to the right gives 90, which becomes 270, a clockwise quarter turn.
    /// </summary>
    float MapLookAt(Vector2 from, Vector2 to)    //计算旋转角度
    {
        Vector2 standardV = new Vector2(0, 1);
        Vector2 fromToTargetV = to - from;
        float angle = Vector2.Angle(standardV, fromToTargetV);
        if (standardV.x - fromToTargetV.x < 0)   //逆时针旋转
        {
            angle = 360 - angle;
        }

        return angle;
    }

    /// <summary>
    /// Only refreshes SpaceFlight's ship position; the icon's transform is not touched here. Does
    /// nothing when no target is set.
    /// </summary>
    public void ReCaculateMainShipPos()
    {
        if (SpaceFlight.IsSailing && Player.TargetID > 0)    //已经在船上并且正在航行
        {
          SpaceFlight.UpdateShipPos();
        }
        else if(Player.TargetID>0) //已经在船上，并且没有航行
        {
            ResetMainShipPos();
        }
    }

    //舰船重新设置位置
    public void ResetMainShipPos()
    {
        // The refresh happens only when the target lies on the player's current map.
        if (Player.TargetID != 0)
        {
            MapDeployField data = Table<MapDeployField>.GetField(Player.TargetID);
            if (data.MapID == Player.MapID)
            {
                SpaceFlight.UpdateShipPos();
            }
        }
    }
}
