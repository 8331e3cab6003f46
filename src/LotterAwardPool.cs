/*
 * Holds a random value and a pool ID that starts at uint.MaxValue.
 */
using UnityEngine;

public class LotterAwardPool
{
	public int mRandom;
	public uint mPoolID = 0xFFFFFFFF;
}
