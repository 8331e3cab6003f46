/// <summary>
/// Opens the settings screen through UIMgr when this object is clicked.
/// </summary>
public class ShowSetUIClkScript : UnityEngine.MonoBehaviour
{
    private void OnClick()
    {
        UIMgr.GetInstence().ShowUI(PathConfig.SetUI);
    }
}
