using UnityEngine;

/// <summary>
/// Keeps whether the main UI's menu animations are running, one flag for the first group and one
/// for the second, so that clicks can wait for them.
/// </summary>
public class MainUIEx : MonoBehaviour
{
    bool[] mAnimMove = new bool[2];

    public void SetAnimMove(bool bFirst, bool bMove)
    {
        mAnimMove[bFirst ? 0 : 1] = bMove;
    }

    /// <summary>
    /// Whether the group's animation is running; with bKeep false the flag is cleared as well.
    /// </summary>
    public bool IsDoAnim(bool bFirst, bool bKeep)
    {
        int nIndex = bFirst ? 0 : 1;
        bool bMove = mAnimMove[nIndex];
        if (!bKeep)
        {
            mAnimMove[nIndex] = false;
        }
        return bMove;
    }
}
