/*
 * Re-runs GuidanceManager's level and dungeon guidance scan when ProRolationFinish is called.
 */
using UnityEngine;

public class GuidanceParam : MonoBehaviour
{
    public void ProRolationFinish()
    {
        GuidanceManager.ChangeStateCheck();
    }
}
