using UnityEngine;

/// <summary>
/// Keeps a marker over the active step's control, captured once at Start.
/// </summary>
public class UpDateUIStarPos : MonoBehaviour {

   private GameObject mStarObj;
	// Use this for initialization
	void Start () {
        mStarObj = GuidanceManager.GetCurObj();
	}
	
	// Update is called once per frame
	void Update () {
        UpDatePos();
	}
    /// <summary>
    /// 更新UI的位置跟随模型，计算出UI2D方式显示的屏幕坐标，然后再计算出NGUI的Local坐标
    /// </summary>
    void UpDatePos()
    {
        if (mStarObj == null)
        {
            return;
        }
        Vector3 worldPos = GameTool.GetUI2DPosByWorld3DPos(mStarObj.transform.position);
        // z is fixed at 100, which keeps the marker at the same depth.
        gameObject.transform.localPosition = new Vector3(worldPos.x, worldPos.y, 100);
    }
}
