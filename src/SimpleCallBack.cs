/// <summary>
/// A delegate type taking no arguments and returning nothing.
/// </summary>
public delegate void SimpleCallBack();
