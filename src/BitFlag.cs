/*
 * Packs a fixed number of boolean flags into 32-bit words, with bit i in word i/32 at position
 * i%32. IsSetBit and SetBit handle single bits. GetBitValue and SetBitValue loop over those two,
 * so the per-bit limits also apply inside a range.
 */
using System;
using UnityEngine;

public class BitFlag
{
	Int32[] mBit;
	Int32 mMaxPos;
	Int32 mNeedSection;
	
	public BitFlag(Int32 nMaxPos)
	{
		// Rounds up to whole words: 33 flags need 1 word plus 1 for the remainder, so 2.
		mNeedSection = nMaxPos/32;
		if( nMaxPos%32 != 0 )
		{
			mNeedSection++;
		}
		mBit = new Int32[mNeedSection];
		
		for(Int32 i = 0; i < mNeedSection; ++i)
		{
			mBit[i] = 0;
		}
		
		mMaxPos = nMaxPos;
	}
	
	public bool IsSetBit(Int32 bit)
	{
		// Positions at or past the size given to the constructor read as clear.
		if( bit >= mMaxPos )
			return false;		
		
		Int32 pos = bit/32; 
		Int32 indend = bit%32;
		Int32 flag = (mBit[pos]>>indend)&0x01;
		
		if ( flag == 1)
			return true;
		else
			return false;
	}
	
	public void SetBit(Int32 nIndex, bool bSet)
	{
		if( nIndex >=mMaxPos )
		{
			return;
		}
		
		Int32 pos = nIndex/32; 
		Int32 indend = nIndex%32;
		Int32 flag = 0;
		
		if(bSet)
		{
			// Shifting an unsigned 1 lets position 31 produce the sign bit.
			flag = (Int32)(((UInt32)1)<<indend);
			if ( IsSetBit( nIndex) == true)
				return;
			mBit[pos] |=flag;
		}
		else if(!bSet)
		{
			flag = (Int32)(((UInt32)1)<<indend);
			if ( IsSetBit( nIndex) == false)
				return;
			mBit[pos] &= ~flag;
		}
	}

	public void InitSection(Int32 nSection, Int32 nNumber)
	{
		if( nSection >= mNeedSection )
		{
			return;
		}
		
		mBit[nSection] = nNumber;
	}
	
	public void InitCharSection(Int32 nCharSection, byte nNumber)
	{
		// Each word holds four bytes: byte index 5 goes to word 1, shifted left by 8. It is ORed
		// in, so bits already set in that slot stay set.
		Int32 nSection  = nCharSection/4;
		Int32 nIndex  = nCharSection%4;
		if( nSection >= mNeedSection )
		{
			return;
		}
		
		mBit[nSection] |= nNumber << ( (nIndex*(sizeof(byte))*8)%32);
	}

	/// <summary>
	/// Packs nBitLen bits starting at nBeginIndex into the low bits of the result. The check uses
	/// section capacity with &gt;, so with 2 sections, begin 60 and length 4 give 64, which is
	/// accepted. A rejected range also returns 0, the same as a range of clear bits.
	/// </summary>
	public Int32 GetBitValue(Int32 nBeginIndex, Int32 nBitLen)
	{
		if( nBeginIndex + nBitLen > mNeedSection*32)
		{
			return 0;
		}
		Int32 nValue = 0;
		for ( Int32 i = nBeginIndex; i< nBeginIndex + nBitLen; i++)
		{
			Int32 flag = 0;
			Int32 nPos = i-nBeginIndex;
			if ( IsSetBit(i) == true )//为1
				flag = 1;
			
			nValue |= flag << (nPos%32);
		}
		return nValue;
	}

	public void SetBitValue(Int32 nBeginIndex, Int32 nBitLen, Int32 Num)
	{
		if( nBeginIndex + nBitLen > mNeedSection*32)
		{
				return ;
		}
		
		for ( Int32 i = nBeginIndex; i< nBeginIndex + nBitLen; i++)
		{
			Int32 flag = 0;
			Int32 nPos = i-nBeginIndex;
			// SetBit still ignores positions past the constructor's size, even when the capacity
			// check above passed.
			flag = (Num >> nPos) & 0x01;
			if ( flag == 0)
				SetBit( i, false);
			else
				SetBit( i, true);
		}
	}

	public void Clear()
	{
		for(int  i = 0; i < mNeedSection; i++)
		{
			mBit[i]=0;
		}
	}
}
