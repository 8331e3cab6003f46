/*
 * Animation event receiver: on finish, tells the parent object's StageEndUI to show a random
 * award.
 */
using UnityEngine;

public class AnimationFinish : MonoBehaviour
{


    public void FinishEvent()
    {
        GameObject mAnimBtn = gameObject.transform.parent.gameObject;
        mAnimBtn.GetComponent<StageEndUI>().ShowRandAward();
    }

    public void FirstPlayrFinish()
    {

    }

    public void SecondPlayFinish()
    {

    }
}
