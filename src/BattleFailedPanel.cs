/*
 * Shows or hides the failure panel, changing its active state only when it differs.
 */
using UnityEngine;

public class BattleFailedPanel : MonoBehaviour {

    #region Public Methods

    public void Show()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }
    #endregion
}
