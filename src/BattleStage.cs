/*
 * Moves the stage under Game.SceneTransform on start and resets its local scale, position and
 * rotation to identity.
 */
using UnityEngine;

public class BattleStage : MonoBehaviour
{
    void Start()
    {
        transform.parent = Game.SceneTransform;
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
}
