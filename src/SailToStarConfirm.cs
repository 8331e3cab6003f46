/*
 * Declares a component type with no fields or methods.
 */
using UnityEngine;

public class SailToStarConfirm : MonoBehaviour
{
}
