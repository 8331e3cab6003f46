using UnityEngine;

/// <summary>
/// Marks the scroll view of the home UI.
/// </summary>
public class UIScrollViewFastTouch : MonoBehaviour
{
}
