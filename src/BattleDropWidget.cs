/*
 * Shows one dropped item's icon in the battle report and places its position tweens around a given
 * base point.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 战报掉落
/// </summary>
public class BattleDropWidget : MonoBehaviour
{
    public UISprite bak;
    public UISprite fore;
    public UILabel nName;

    /// <summary>
    /// The tween offsets are captured once, so later calls add basePos to the original values
    /// rather than to already shifted ones.
    /// </summary>
    bool mInitPos;
    List<Vec3Pair> mList = new List<Vec3Pair>();

    public void SetIcon(UIAtlas atlas, string sprite)
    {
        fore.atlas = atlas;
        fore.spriteName = sprite;
    }

    public void SetAnimPos(Vector3 basePos)
    {
        if (!mInitPos)
        {
            mInitPos = true;

            TweenPosition[] aTweenPos = this.GetComponents<TweenPosition>();
            foreach (TweenPosition tp in aTweenPos)
            {
                if (null != tp)
                {
                    Vec3Pair p = new Vec3Pair(tp.from, tp.to);
                    mList.Add(p);
                }
            }
        }

        int nIndex = 0;

        TweenPosition[] aTweenPos2 = this.GetComponents<TweenPosition>();
        foreach (TweenPosition tp in aTweenPos2)
        {
            // Relies on GetComponents returning the tweens in the same order as when mList was
            // filled.
            Vec3Pair p = mList[nIndex++];

            // Example: a captured tween from (0,0,0) to (0,50,0) with basePos (100,0,0) becomes
            // (100,0,0) to (100,50,0); a later call with (200,0,0) gives (200,0,0) to (200,50,0).
            tp.from = p.mFrom + basePos;
            tp.to = p.mTo + basePos;
        }
    }

    //动画结束 释放对象
    private void AnimEnd()
    {
        // The object goes back to the shared cache before it is deactivated.
        BattleObjectCache.Inst.FreeObject(gameObject);
        gameObject.SetActive(false);
    }
}
