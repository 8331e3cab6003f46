using UnityEngine;

/// <summary>
/// FileName：StuffUIMainOpen.cs
/// Description：  打开资源不足提示界面
/// </summary>
public class StuffUIMainOpen : MonoBehaviour
{
    private StuffUIMain uiMain;

    void OnClick()
    {
    }
}
