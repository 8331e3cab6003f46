/*
 * Registers each GameState assigned to mStates with GameState.Register when the object starts, in
 * array order.
 */
using UnityEngine;

public class GameStateLoader : MonoBehaviour
{
    public GameState[] mStates;

    void Start()
    {
        foreach (GameState state in mStates)
        {
            GameState.Register(state);
        }
    }
}
