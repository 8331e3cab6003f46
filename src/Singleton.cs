/*
 * Lazily creates a single shared T on the first call to Instance or Ins and returns that same
 * object afterwards.
 */
using UnityEngine;

public class Singleton<T> where T : new()
{
    private static T mInstance = default(T);

    public static T Instance()
    {
        if (mInstance == null)
        {
            mInstance = new T();
        }
        return mInstance;
    }

	//実例化
    public static T Ins { get{ return Instance(); } }
}
