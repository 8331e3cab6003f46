/*
 * Plays story StoryID once after DealyTime seconds, then destroys its own GameObject.
 */
using UnityEngine;

public class BattleDialogLoad : MonoBehaviour {

    public int StoryID;

    public int DealyTime;
    void Start()
    {
        InvokeRepeating("ProcessDealyStory", DealyTime, 0);
      
    }

    void ProcessDealyStory()
    {
        StoryManager.PlayStory(StoryID);
        Destroy(gameObject);
    }

}
