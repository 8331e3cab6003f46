/*
 * Holds a button label and a TopUpType; SetUp casts its integer argument straight to that enum.
 */
using UnityEngine;


//点击后弹出的新界面 界面中间的按钮脚本
public class TopUpLeftBtn : MonoBehaviour
{
	public UILabel BtnLabel;
	public TopUpType mBtnType;

	public void SetUp(int iBtnType)
	{
		mBtnType = (TopUpType)iBtnType;
	}
}
