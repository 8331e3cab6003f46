/*
 * Lowers the produce dialog's count by one per tap, and repeatedly while held.
 */
using UnityEngine;

public class TroopFactoryUIDlgMakeInfoProduceDel : MonoBehaviour {
 public TroopFactoryUIDlgMakeInfoProduce uiProduce;
 private bool mIsPressed = false;
 private float mPressedTime = 0;

 void Start()
 {
 }

 void OnClick()
 {
  uiProduce.DelMake();
 }

 void Update()
 {
  if (mIsPressed)
  {
   mPressedTime += Time.deltaTime;
  }
  else
  {
   mPressedTime = 0;
  }

  if (mPressedTime > 0.6f)
  {
   OnClick();
   // Restarting at 0.5 makes each later repeat fire about 0.1 seconds apart.
   mPressedTime = 0.5f;
  }
 }


 void OnPress(bool isPressed)
 {
  mIsPressed = isPressed;
 }
}
