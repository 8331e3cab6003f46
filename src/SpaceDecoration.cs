/*
 * Loads a decoration's model only while it lies near the main ship. A check repeats every
 * visualCheckRate seconds. Inside visualRange scaled by the camera factor, it queues the bundle
 * with SpaceObjLoader, passing the distance; outside, it destroys the model. mObjLoading stops
 * duplicate requests until BundleReady runs.
 */
using System.Collections;
using UnityEngine;

public class SpaceDecoration : SpaceObj
{
    public float visualRange = 3000;
    public float visualCheckRate = 1;

    private GameObject mSpaceObject;
    private bool mObjLoading = false;

    void Start()
    {
        InvokeRepeating("VisualRangeCheck", 0, visualCheckRate);
    }

    //检查是否进入我的视野，在视野范围的我们就加载
    void VisualRangeCheck()
    {
        float dis = Vector3.Distance(SpaceFlight.MainShipPos, transform.position);
        // For example, a range of 3000 and a scale of 0.5 load the model within 1500 units.
        if (dis < visualRange*SpaceFlightCamera.VisualRangeScale)
        {
            //进入视野
            if (mSpaceObject == null)
            {
                //视野具体大小
                StartCoroutine(LoadResBody(dis));
            }
        }
        else
        {
            //退出视野
            if (mSpaceObject != null)
            {
                UnLoadResBody();
            }
        }
    }

    IEnumerator LoadResBody(float dis)
	{
        if(mObjLoading == true)
        {
            yield break;
        }

        mObjLoading = true;

        SpaceObjLoader.AddLoadList(bundleDir, BundleReady, dis);
    }

    void BundleReady(GameObject obj)
    {
		if (obj == null)
		{
            return;
		}
		if (modelNode == null)
		{
            return;
		}

  		// NGUITools.AddChild instantiates the prefab under modelNode; clearing mObjLoading allows
  		// later reloads.
  		mSpaceObject = NGUITools.AddChild(modelNode.gameObject, obj);

        mObjLoading = false;
    }
    
	void UnLoadResBody()
	{
		Destroy(mSpaceObject);
		mSpaceObject = null;
	}
}
