/*
 * Component holding a sprite and a label; SetLabe writes the given string into the label.
 */
using UnityEngine;

public class BuildTxtUI : MonoBehaviour
{
    public UISprite mSprite = null;
    public UILabel mLabel = null;

    public void SetLabe(string str)
    {
        mLabel.text = str;
    }

    public void SetSprite(string str)
    {
    }
}
