/*
 * Unity component that stores a building identifier in a public field and has an empty drag
 * callback.
 */
using UnityEngine;

public class BuildArrowPosUI : MonoBehaviour
{
     public ulong muGUID = new ulong();

     void OnDrag(Vector2 delta)
     {

    }
}
