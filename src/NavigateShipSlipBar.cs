/*
 * Animates a sailing progress bar: a ship sprite slides across a background while segment sprites
 * brighten. NavigateProgressBegin stamps the begin and arrival times from the server clock and
 * repeats UpdateNavigateProgressBar every tickTime seconds, and each tick adds tickTime to
 * SailedTime locally. UpdateTime resyncs SailedTime from the server clock when the app resumes.
 * Sail events, registered only while enabled, freeze or release the ticks, and Arrived forces the
 * bar to its end.
 */
using UnityEngine;


/// <summary>
/// 进度船舰
/// </summary>
public class NavigateShipSlipBar : MonoBehaviour
{
	public UISprite[] slipBarList;

	public UISprite shipPos;
	public UISprite bg;
	public uint mBeginTime;
	public uint mArriveTime;
	public float mSailedTime;
    /// <summary>
    /// Read once in Start: if it is set, this bar starts sailing at once and the flag is cleared.
    /// </summary>
    static bool mSailAtStart = false;

    /// <summary>
    /// tick的时间，每次更新时控制时间
    /// </summary>
	public float tickTime = 0.1f;

    void Start()
    {
        ResetSlipBar();
        if (mSailAtStart)
        {
            NavigateProgressBegin();
            mSailAtStart = false;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
        }
        else
        {
            UpdateTime();
        }
    }

    void OnEnable()
    {
        EventMgr.RegisterEvent(EventEnum.OnSailPause, OnSailPause);
        EventMgr.RegisterEvent(EventEnum.OnSailContinue, OnSailContinue);
        EventMgr.RegisterEvent(EventEnum.OnSailStart, OnSailStart);
    }

    void OnDisable()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnSailPause, OnSailPause);
        EventMgr.UnRegisterEvent(EventEnum.OnSailContinue, OnSailContinue);
        EventMgr.UnRegisterEvent(EventEnum.OnSailStart, OnSailStart);
    }

    /// <summary>
    /// While true, ticks return early, so SailedTime stops advancing but the repeating invoke keeps
    /// running.
    /// </summary>
    bool sailPause = false;


    void OnSailPause(EventArgEx arg)
    {
        sailPause = true;
    }

    void OnSailContinue(EventArgEx arg)
    {
        sailPause = false;
    }

    void OnSailStart(EventArgEx arg)
    {
        sailPause = false;
    }

	/// <summary>
	/// 重置进度条。停止这个进度条，清除进度条的高亮显示，设置位置，初始化时间戳
	/// </summary>
	public void ResetSlipBar()
	{
		// Stops the repeating update so it cannot keep moving the ship after the reset.
		CancelInvoke();

		ClearSlipBarAlpha();
		SetShipPos(0f);

		mBeginTime = 0;
		mArriveTime = 0;
		mSailedTime = 0;
	}

	public uint BeginTime
	{
		get
		{
			return mBeginTime;
		}
		set
		{
			mBeginTime = value;
		}
	}
	public uint ArriveTime
	{
		get
		{
			return mArriveTime;
		}
		set
		{
			mArriveTime = value;
		}
	}

	public float SailedTime
	{
		get
		{
			return mSailedTime;
		}
		set
		{
			mSailedTime = value;
		}
	}

	/// <summary>
	/// 开始进度条。开启进度条，并设置时间戳
	/// </summary>
    public void NavigateProgressBegin()
    {
        BeginTime = Player.GetCurServerTime();
        // Arrival is one second past Player.SailEndTime; for example, a begin of 1000 and an end
        // of 1059 give a 60-second span.
        ArriveTime = Player.SailEndTime + 1;
        InvokeRepeating("UpdateNavigateProgressBar", 0f, tickTime);
    }

    public void UpdateTime()
    {
        // Recomputes elapsed time from the server clock. This replaces the locally added ticks and
        // counts time spent with the app paused.
        SailedTime = (float)(Player.GetCurServerTime() - BeginTime);
        UpdateNavigateProgressBar();
    }

    /// <summary>
    /// 更新进度条。控制时间，设置坐标。
    /// </summary>
    public void UpdateNavigateProgressBar()
    {
        if (sailPause)
        {
            return;
        }

        // Once elapsed time reaches the span, the invoke is cancelled without moving the ship, so
        // the last drawn position stays.
        if (SailedTime >= (float)(ArriveTime - BeginTime))
        {
            CancelInvoke();
        }
        else
        {
            // Progress uses SailedTime before this tick's increment: 30 of 60 seconds gives 0.5,
            // and then SailedTime becomes 30.1.
            float percentagePosition = SailedTime / (float)(ArriveTime - BeginTime);
            SailedTime += tickTime;

            SetShipPos(percentagePosition);
            SetSlipBarAlpha(percentagePosition);
        }
    }

	/// <summary>
	/// 设置Slipbar alpha 当前进度pos
	/// </summary>
	/// <param name="pos"></param>
	public void SetSlipBarAlpha(float pos)
	{
		if (pos < 0)
		{
			pos = 0f;
		}
		else if(pos > 1.0f)
		{
			pos = 1.0f;
		}

		// Lit segments = floor(pos × count + 1), so the first segment is lit even at 0. With 10
		// segments, pos 0.35 gives 4.5, so 4 are lit; pos 1 gives 11, so all are lit.
		int index = (int)(pos * slipBarList.Length + 1.0f);

		for (int i = 0; i < slipBarList.Length; ++i)
		{
			if (slipBarList[i] != null)
			{
				if (i < index)
				{
					slipBarList[i].alpha = 1.00f;
				}
				else
				{
					slipBarList[i].alpha = 0.5f;
				}
			}
		}
	}

	/// <summary>
	/// clear Slipbar的alpha
	/// </summary>
	public void ClearSlipBarAlpha()
	{
		for (int i = 0; i < slipBarList.Length; ++i)
		{
			slipBarList[i].alpha = 0.5f;
		}
	}

	/// <summary>
	/// 设置进度条船的位置
	/// </summary>
	/// <param name="pos"></param>
	public void SetShipPos(float pos)
	{
		if (pos < 0)
		{
			pos = 0;
		}
		else if(pos > 1.0f)
		{
			pos = 1.0f;
		}

		// The track spans the background's local x-scale centred on its local x; for example, x 0
		// and scale 400 run from -200 to 200.
		float xStart = bg.transform.localPosition.x - bg.transform.localScale.x / 2.0f;
		float xEnd = bg.transform.localPosition.x + bg.transform.localScale.x / 2.0f;
		
		Vector3 t_shipPos = shipPos.transform.localPosition;
		t_shipPos.x = xStart + (xEnd - xStart) * pos;
		float deltaDis = Vector3.Distance(t_shipPos, shipPos.transform.localPosition);
        if (deltaDis > 0.01f)
        {
            shipPos.transform.localPosition = t_shipPos;
        }
	}

    // 🌸거의 다 온 상황인데 서버에서 명령이 늦게 와서 사용자가 기다리는 경우
    // 🌸모든 항해가 끝난 시점에 서버에 지금 사용자가 어디에 도달했는지 요청한 결과가 현재 시간보다 늦게 왔을 경우 강제로 도착했다고 판정
    public void Arrived()
    {
        // Only a bar that has started is forced to the end. Setting SailedTime to the full span
        // makes the following update cancel the invoke.
        if (SailedTime > 0.0f)
        {
            SailedTime = (float)(ArriveTime - BeginTime);
            SetShipPos(1.0f);
            SetSlipBarAlpha(1.0f);
            UpdateNavigateProgressBar();
        }
    }

    // 🌸배틀하는 항해 히스토리에 등록될 시점에 진행바를 정지시킨다.
    public void HoldSlipBar()
    {
        CancelInvoke();
    }
}
