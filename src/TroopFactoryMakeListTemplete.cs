/*
 * Drives one queued-troop entry in the production list. It shows the troop's picture and count,
 * and it reports changes to the TroopFactoryMain found on mMainUI. AddMake fills the entry from
 * the ChildShipField row for a troop type. A click, or holding the entry down, removes one unit
 * through DelCount, which tells the panel through DelMake. Whenever the count reaches zero,
 * OnCountChage asks the panel to CancelMake this type.
 */
using UnityEngine;public class TroopFactoryMakeListTemplete : MonoBehaviour
{
	public  UIImageButton   uiCancel;
	public	UISprite		uiPicture;
	public	UILabel			uiCount;
	public	GameObject		mMainUI;
	private	ushort		mCount;
	private uint		mType;
	private bool mIsPressed = false;
	private float mPressedTime = 0.0f;
	
	private void Update()
	{
		if (mIsPressed)
		{
			mPressedTime += Time.deltaTime;
		}
		else 
		{
			mPressedTime = 0.0f;
		}
		
		if (mPressedTime > 0.6f)
		{
			OnClick();
			
			// Holding repeats removal. The first OnClick fires after more than 0.6 s pressed.
			// Resetting to 0.5 then makes each later repeat follow about 0.1 s apart until
			// release.
			mPressedTime = 0.5f;
		}
	}
	
	private void OnPress(bool isPressed)
	{
		mIsPressed = isPressed;
	}
	
	public void AddCount()
	{
		mCount ++;
		
		OnCountChage();
	}
	
	public void DelCount()
	{
		// mCount is unsigned, so a count that is already zero is left as it is rather than
		// decremented.
		if (mCount == 0)
		{
			return;
		}
		-- mCount;
		
		if (mCount < 0)
		{
			mCount = 0;
		}
		// The label is refreshed first. At zero that triggers CancelMake before DelMake is called.
		OnCountChage();

        TroopFactoryMain mainUI = mMainUI.GetComponent<TroopFactoryMain>();
        mainUI.DelMake(mType);
	}
	
	public void SetCount(ushort ct)
	{
		if (ct < 0)
		{
			ct = 0;
		}
		
		mCount = ct;
		
		OnCountChage();
	}

    public void AddCount(ushort nAddCount)
    {
        // The ushort sum wraps modulo 65536 in an unchecked context. For example, 65535 plus 1
        // gives 0, which triggers OnZeroCount.
        mCount += nAddCount;

        OnCountChage();
    }
	
	public ushort GetCount()
	{
		return mCount;
	}
	
	public uint GetMakeType()
	{
		return mType;
	}
	
	public void AddMake(uint nType, ushort nCount)
	{
		ChildShipField make = Table<ChildShipField>.GetField(TroopInterface.GetTabIDByTroopType(nType));
        if (null == make)
        {
            return;
        }
        uiPicture.gameObject.AddComponent<SpriteLoader>();
        uiPicture.gameObject.GetComponent<SpriteLoader>().atlasPath = make.AtlasDir;
        uiPicture.gameObject.GetComponent<SpriteLoader>().spriteName = make.spriteName;
        uiPicture.gameObject.SetActive(true);
		mType = nType;
		mCount = nCount;
		
		OnCountChage();
	}
	
	private void OnClick()
	{
		DelCount();
	}
	
	private	void OnCountChage()
	{
		uiCount.text = string.Empty + mCount;
		
		if (mCount == 0)
		{
			OnZeroCount();
		}
	}
	
	private	void OnZeroCount()
	{
		TroopFactoryMain mainUI = mMainUI.GetComponent<TroopFactoryMain>();
		mainUI.CancelMake(mType);
	}
}
