using System;

/// <summary>
/// Marks a class set up ahead of its first use (the currency commands carry it).
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class PreClassInit : Attribute
{
}
