/*
 * Shows one of two sail-confirmation panels for a deploy point after hiding both. A static monster
 * gets the monster panel, filled through SailToMonConfirm. Stars, home and entrance points only
 * activate the base panel.
 */
using UnityEngine;

public class SailConfirmDialogs : MonoBehaviour
{
    public GameObject basePanel;
    public GameObject monsterPanel;

    public void Show(int deployID)
    {
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }


            // The deploy row must exist. An unlisted type leaves both panels hidden while this
            // object stays active.
            MapDeployField deployInfo = Table<MapDeployField>.GetField(deployID);
            DEPLOY_TYPE iType = (DEPLOY_TYPE)deployInfo.DeployType;

            HideAll();

			if (iType == DEPLOY_TYPE.STATIC_MONSTER)
            {
                monsterPanel.GetComponent<SailToMonConfirm>().Show((uint)deployID);
            }
            else if (iType == DEPLOY_TYPE.STAR)
            {
                basePanel.SetActive(true);
            }
            else if (iType == DEPLOY_TYPE.HOME)
            {
                basePanel.SetActive(true);
            }
            else if (iType == DEPLOY_TYPE.ENTRANCE)
            {
                basePanel.SetActive(true);
            }
    }

    public void Hide()
    {
        gameObject.SetActive(false);

    }

    void HideAll()
    {
        basePanel.SetActive(false);
        monsterPanel.SetActive(false);
    }
}
