/*
 * Holds inspector-set data only: a list of Vector2 values and a list of button sprite sets, with
 * no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class PresizeList : MonoBehaviour
{
    public List<Vector2> mList;
    public List<PreSizeBtnData> mSpriteList;
}

[System.Serializable]
public class PreSizeBtnData
{
    public UIAtlas atlas = null;
    public string normalSprite = string.Empty;
    public string pressedSprite = string.Empty;
}
