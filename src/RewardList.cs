/*
 * Lays out one child from the template for each arena reward row, skipping row ID 0, in a
 * horizontal line. Each call adds new children without removing earlier ones.
 */
using ProtoBuf;
using UnityEngine;

public class RewardList : MonoBehaviour
{
    public GameObject TempLate;

    public int spacing = 150;

    void Start()
    {

    }

    public void InitRewardList()
    {
        int idx = 0;
        foreach (ArenaRewardField item in Table<ArenaRewardField>.GetElemAt())
        {
            if (item.ID == 0)
            {
                continue;
            }
            GameObject child = NGUITools.AddChild(this.gameObject, TempLate);
            child.SetActive(true);
            Transform fComp = child.transform;

            // idx counts placed children only, so with spacing 150 the x values run 10, 160, 310.
            // The z value comes from the template.
            fComp.localPosition = new Vector3(10 + idx * spacing, 0, TempLate.transform.localPosition.z);

            child.GetComponent<TopListReward>().Init(item.ID, item.mTips, item.mAtlas, item.mImageName);

            idx = idx + 1;
        }
    }
}
