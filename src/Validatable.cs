/*
 * Provides range checks for numeric ids and an assert that only logs.
 */
using System;
using UnityEngine;

public class Validatable
{
	public Validatable()
	{
	}

	/// <summary>
	/// Signed types are valid when not negative and unsigned ones when below their maximum, so byte
	/// 254 passes and 255 fails.
	/// </summary>
	public static bool IsValid(int data)
	{
		return data >= 0;
	}

	public static bool IsValid(uint data)
	{
		return data < uint.MaxValue;
	}

	public static bool IsValid(short data)
	{
		return data >= 0;
	}

	public static bool IsValid(ushort data)
	{
		return data < ushort.MaxValue;
	}

	public static bool IsValid(byte data)
	{
		return data < byte.MaxValue;
	}

	public static bool IsValid(sbyte data)
	{
		return data >= 0;
	}

	public static bool IsValid(long data)
	{
		return data >= 0;
	}

	public static bool IsValid(ulong data)
	{
		return data < ulong.MaxValue;
	}

	public static bool IsValid(GUID data)
	{
		// A GUID needs a positive Value, so zero is invalid.
		return data.Value > 0;
	}

	public static void Assert(bool isValid)
	{
		// A failed check only logs an exception, and execution continues.
		if (!isValid)
		{
			System.Exception e = new System.Exception("[Client Assert]");
			Debug.LogException(e);
		}
	}
};
