/*
 * Marks a tab as selected by using the hover sprite as its normal sprite, and restores the cached
 * normal sprite on cancel. SetDefault has effect only if called before this button's Start, which
 * reads the flag once.
 */
using UnityEngine;


//Tab按钮管理。
//需要挂在Tab按钮上面才能生效
public class TabButton : MonoBehaviour
{
	private string normalImage;
	private string hoverImage;
	private UIImageButton uib;

    private bool mBornSelected = false;

	// Use this for initialization
	private void Start () 
	{
		uib = GetComponent<UIImageButton>();
		if(uib == null)
		{
			return;
		}
		// Both sprites are cached once, so Selected and Canceled can swap between them later.
		normalImage = uib.normalSprite;
		hoverImage = uib.hoverSprite;

        if (mBornSelected)
        {
            Selected();
        }
	}

    public void SetDefault()
    {
        mBornSelected = true;
    }

	public void Selected()
	{
		uib.normalSprite = hoverImage;
		uib.UpdateImage();
	}
	
	public void Canceled()
	{
		uib.normalSprite = normalImage;
		uib.UpdateImage();
	}
}
