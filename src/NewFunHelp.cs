using UnityEngine;

/// <summary>
/// The unlock animation shown on a newly opened function button; it removes itself DestoryTime
/// seconds after it comes alive.
/// </summary>
public class NewFunHelp : MonoBehaviour
{
    public float DestoryTime = 0f;

    void Start()
    {
        Destroy(gameObject, DestoryTime);
    }
}
