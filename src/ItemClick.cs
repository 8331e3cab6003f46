/*
 * A story list entry: a click shows the story detail panel, hides the list, and fills the name and
 * description labels from the StoryRetField row for mStoryID.
 */
using UnityEngine;

public class ItemClick : MonoBehaviour
{
    public int mStoryID;
    public GameObject mStoryInfo;
    public UILabel mStoryText;
    public UILabel mStoryName;
    public UISprite mBgSprite;
    public GameObject mStoryList;

    public void Init(StoryRetField tab)
    {
        mStoryID = tab.ID;
        mStoryName.text = tab.mStoryName;
        mStoryText.text = tab.mStoryDesc;
    }

    void OnClick()
    {
        if (mStoryInfo)
        {
            mStoryInfo.gameObject.SetActive(true);
        }
        if (mStoryList)
        {
            mStoryList.gameObject.SetActive(false);
        }
        // The row is looked up again by ID instead of reusing Init's data. If no row is found, the
        // labels keep their current text.
        StoryRetField Field = Table<StoryRetField>.GetField(mStoryID);
        if (Field == null)
        {
            return;
        }

        if (null == mStoryText)
        {
            return;
        }

        mStoryName.text = Field.mStoryName;
        mStoryText.text = Field.mStoryDesc;

    }
}
