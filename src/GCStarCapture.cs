/*
 * Reads one mining-capture reply whose first byte picks a result type, then applies that result to
 * the mining manager, player currency, the battle curtain and on-screen tips. FromBuffer uses the
 * type to decide which fields follow. It fills a whole mining map, the single current point, rob
 * results or a gather count. ProcessMessage switches on the same stored type, so both switches
 * must agree with the wire layout. Several types, such as CaptureFial, TimeOver and StepClear,
 * carry no payload and act only in ProcessMessage.
 */
using UnityEngine;

#pragma warning disable 219

public class GCStarCapture : Message
{
	public enum CaptureRetType
	{
		EnterRet = 0,			//占领界面进入返回
		CaptureTimeOver = 1,	//占领时间到
		CaptureOk = 2,			//占领成功
		CaptureFial = 3,		//占领失败
		MaxRobTimes = 4,		//超出掠夺次数
		EmptyRob = 5,			//掠夺空矿坑
		RobOk = 6,				//掠夺成功
		RobFail = 7,			//掠夺失败
		Gathered = 8,			//采集成功
		ReqUpdatePoint = 9,		//某矿坑被攻占或放弃
		TimeOver=10,			//次日零点的协议
		StepClear=11,			//关卡消失的协议
		SelfUnHold = 12,		//玩家放弃矿坑成功（PvP）
	}

	/// <summary>
	/// Copied from the current point's ID in the single-point branch, so CaptureOk can name the
	/// point that was taken.
	/// </summary>
	private uint mCaptureID = 0;
	private CaptureRetType mCaptureRetType = CaptureRetType.EnterRet;
	private byte mRobType = 0;
	private uint mRobCount = 0;
	private uint mRobID = 0;
	private byte mEnterType = 0;
	private uint mGatherCount = 0;
	private MiningData mMining = new MiningData();
	private MiningPoint mCurPt = new MiningPoint();

	public GCStarCapture()
		: base((ushort)MsgDef.GCStarCapture)
	{
	}

	public override Message CreateMessage()
	{
		return new GCStarCapture();
	}

	public override void FromBuffer(Session s)
	{
		// The result byte comes first and decides everything read after it; a value matching no
		// case reads nothing more.
		byte retType = 0;
		s.PopRecvBuffer(out retType);
		mCaptureRetType = (CaptureRetType)retType;
		switch (mCaptureRetType)
		{
		case CaptureRetType.EnterRet:
			{
				// Enter type 0 later means a fresh map entry. Any other value takes the page path
				// in ProcessMessage.
				s.PopRecvBuffer(out mEnterType);
				// Cleared before filling so points from an earlier reply do not linger. The two
				// map-wide times come before the point count.
				mMining.Clear();
				s.PopRecvBuffer(out mMining.mBalanceTime);
				s.PopRecvBuffer(out mMining.mDoubleTime);
				int pointCount = 0;
				// A count of zero or less skips the loop and leaves the list empty, which
				// ProcessMessage checks for non-zero enter types.
				s.PopRecvBuffer(out pointCount);
				for (int i = 0; i < pointCount; ++i)
				{
					MiningPoint pt = new MiningPoint();

					s.PopRecvBuffer(out pt.mID);

					s.PopRecvBuffer(out pt.mEmptyType);
					s.PopRecvBuffer(out pt.mStock);
					s.PopRecvBuffer(out pt.mOutputPercent);
					s.PopRecvBuffer(out pt.mInvadeTime);
					s.PopRecvBuffer(out pt.mProtectTime);
					s.PopRecvBuffer(out pt.mRobCount);
					byte doubleOut = 0;
					s.PopRecvBuffer(out doubleOut);
					// Any non-zero byte counts as doubled output.
					if (doubleOut == 0)
						pt.mDoubleOut = false;
					else
						pt.mDoubleOut = true;
					s.PopRecvBuffer(out pt.mVolume);
					s.PopRecvBuffer(out pt.mRestoreTime);
					// Owner fields and the three nested blocks are on the wire only when the empty
					// type is 1. Reading them in any other case would shift every later field of
					// this point and of all following points.
					if (pt.mEmptyType == 1)
					{
						s.PopRecvBuffer(out pt.mOwnerGUID);
						s.PopRecvBuffer(out pt.mOwnerName);
						s.PopRecvBuffer(out pt.mOwnerLevel);
						s.PopRecvBuffer(out pt.mBattleValue);
						pt.mPvpBody.Read(s);
						pt.mMainShip.Read(s);
						pt.mTalent.Read(s);
					}
					// Gather count is not on the wire and starts at zero for each point read here.
					pt.mCanGatheredTimes = 0;
					mMining.mMiningList.Add(pt);
				}
			}
			break;
		case CaptureRetType.CaptureTimeOver:
		case CaptureRetType.CaptureOk:
		case CaptureRetType.MaxRobTimes:
		case CaptureRetType.EmptyRob:
		case CaptureRetType.ReqUpdatePoint:
		case CaptureRetType.SelfUnHold:
			{
				// These six result types share one layout, identical to one entry of the enter
				// list, and are read into the reused mCurPt.
				s.PopRecvBuffer(out mCurPt.mID);
				mCaptureID = mCurPt.mID;
				s.PopRecvBuffer(out mCurPt.mEmptyType);
				s.PopRecvBuffer(out mCurPt.mStock);
				s.PopRecvBuffer(out mCurPt.mOutputPercent);
				s.PopRecvBuffer(out mCurPt.mInvadeTime);
				s.PopRecvBuffer(out mCurPt.mProtectTime);
				s.PopRecvBuffer(out mCurPt.mRobCount);
				byte doubleOut = 0;
				s.PopRecvBuffer(out doubleOut);
				if (doubleOut == 0)
					mCurPt.mDoubleOut = false;
				else
					mCurPt.mDoubleOut = true;
				s.PopRecvBuffer(out mCurPt.mVolume);
				s.PopRecvBuffer(out mCurPt.mRestoreTime);
				if (mCurPt.mEmptyType == 1)
				{
					s.PopRecvBuffer(out mCurPt.mOwnerGUID);
					s.PopRecvBuffer(out mCurPt.mOwnerName);
					s.PopRecvBuffer(out mCurPt.mOwnerLevel);
					s.PopRecvBuffer(out mCurPt.mBattleValue);
					mCurPt.mPvpBody.Read(s);
					mCurPt.mMainShip.Read(s);
					mCurPt.mTalent.Read(s);
				}
			}
			break;
		case CaptureRetType.RobOk:
			{
				// Rob type is later cast to a currency type, the count is the amount gained, and
				// the ID is passed to the manager as the robbed point.
				s.PopRecvBuffer(out mRobType);
				s.PopRecvBuffer(out mRobCount);
				s.PopRecvBuffer(out mRobID);
			}
			break;
		case CaptureRetType.Gathered:
			{
				s.PopRecvBuffer(out mGatherCount);
			}
			break;
		}
	}

	public override void ProcessMessage(Session s)
	{
		// Closed first, for every result type, before any branch runs.
		WaitUpdate.CloseWaitUpdate(); //用来等待的窗口
		switch (mCaptureRetType)
		{
		case CaptureRetType.EnterRet:
			{
				// Type 0 always replaces the manager's data and enters the map. Other types
				// replace it only when points came back; otherwise only the current page is reset
				// to 0.
				if (mEnterType == 0)
				{
					Singleton<MiningManager>.Instance().ClearData();
					Singleton<MiningManager>.Instance().SetMiningData(mMining);
					Singleton<MiningManager>.Instance().OneMapEnter();
				}
				else
				{
					if (mMining.mMiningList.Count > 0)
					{
						Singleton<MiningManager>.Instance().ClearData();
						Singleton<MiningManager>.Instance().SetMiningData(mMining);
						Singleton<MiningManager>.Instance().OnEnterReqed();
					}
					else
					{
						Singleton<MiningManager>.Instance().mCurPage = 0;
					}
				}
			}
			break;
		case CaptureRetType.CaptureOk:
			{
				Singleton<MiningManager>.Instance().UpdateMiningPoint(mCurPt);
				Singleton<MiningManager>.Instance().CaptureOK(mCaptureID);
			}
			break;
		case CaptureRetType.CaptureFial:
			{
				Singleton<MiningManager>.Instance().CaptureFail();
			}
			break;
		case CaptureRetType.CaptureTimeOver:
			{
				Singleton<MiningManager>.Instance().UpdateMiningPoint(mCurPt);
				// The curtain is hidden only if it is shown, then battle end is signalled;
				// MaxRobTimes and EmptyRob repeat this sequence.
				if (Curtain.IsShow)
				{
					Curtain.HideCurtain();
				}
				BattleDelegate.OnBattleEnd();
			}
			break;
		case CaptureRetType.MaxRobTimes:
			{
				Singleton<MiningManager>.Instance().UpdateMiningPoint(mCurPt);
				if (Curtain.IsShow)
				{
					Curtain.HideCurtain();
				}
				BattleDelegate.OnBattleEnd();
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.StarRobMaxTimesMine).mStrContent);
			}
			break;
		case CaptureRetType.EmptyRob:
			{
				Singleton<MiningManager>.Instance().UpdateMiningPoint(mCurPt);
				if (Curtain.IsShow)
				{
					Curtain.HideCurtain();
				}
				BattleDelegate.OnBattleEnd();
			}
			break;
		case CaptureRetType.RobOk:
			{
				// The gained amount is stored in temp data, added to the rob-type currency, passed
				// to the manager and shown as a get tip.
				Player.TempData.mRobCount = mRobCount;
				Player.PlayerBase.AddCurrency((CurrencyType)mRobType, mRobCount);
				Singleton<MiningManager>.Instance().RobOK(mRobID, mRobCount);

				CostAndGetTipDataList tip = new CostAndGetTipDataList();
				tip.Clear();
				tip.AddMoney((CurrencyType)mRobType, mRobCount);
				CostAndGetTipLogic.PushCommonTip(CostAndGetTipCommonType.eGet_Arena, tip);
			}
			break;
		case CaptureRetType.RobFail:
			{
				Player.TempData.mRobCount = mRobCount;
				Singleton<MiningManager>.Instance().OnRobed();
			}
			break;
		case CaptureRetType.Gathered:
			{
				Singleton<MiningManager>.Instance().OnGathered(mGatherCount);
			}
			break;
		case CaptureRetType.ReqUpdatePoint:
			{
				Singleton<MiningManager>.Instance().UpdateMiningPoint(mCurPt);
				// The manager gets true here. SelfUnHold passes false and also clears the player's
				// own capture record.
				Singleton<MiningManager>.Instance().OnReqPoint(true);
			}
			break;

		case CaptureRetType.SelfUnHold:
			{
				Singleton<MiningManager>.Instance().UpdateMiningPoint(mCurPt);
				Singleton<MiningManager>.Instance().OnReqPoint(false);

				Player.PlayerBase.mCapture.ClearCapture();

				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureSelfUnHold).mStrContent);
			}
			break;
		case CaptureRetType.TimeOver:
		{
			CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.StarCaptureOver).mStrContent);
				
			// The next-day result shows its tip and then moves the game to the Navigate state.
			GameState.ChangeState("Navigate");
		}
		break;
		case CaptureRetType.StepClear:
		{
				Player.PlayerBase.mCapture.ClearCapture();
				CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.CaptureStepClear).mStrContent);
		}
		break;
		}
	}
}
