/*
 * HomeUIBase wrapper that reports the CreateBuildUI type and maps its active state to the
 * GameObject's.
 */
using UnityEngine;
using ProtoBuf;

public class CreateBuildUI : HomeUIBase
{
    public override HomeUIType GetUIType()
    {
        return HomeUIType.CreateBuildUI;
    }

    public override bool Active()
    {
        return gameObject.activeSelf;
    }

    public override void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
