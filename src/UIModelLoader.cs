/*
 * Loads the ship render-to-texture prefab and places an instance under the UI camera at this
 * object's camera-space position and the given scale. It then passes the ship ID, model path,
 * light range and intensity, and deploy type to the instance before calling the finish callback.
 * Setters called before loading completes still take effect, because Start reads these fields only
 * after the load. The instance is destroyed along with this object.
 */
using UnityEngine;
using System.Collections;

public class UIModelLoader : MonoBehaviour 
{
    public DEPLOY_TYPE deployType;

    public uint ShipTabID = 0;      //CardID
    public string ShipPath = string.Empty;	//模型资源

	public float lightDistance = 1.0f;
	public float lightEnergy = 1.0f;
    public delegate void CallBack(GameObject go);
    public CallBack LoadFinish = null;
    public Vector3 Postion = new Vector3();
    public Vector3 Scal = new Vector3(1.0f, 1.0f, 1.0f);

    private GameObject ShipRTTObj = null;

    //释放资源
    private void OnDestroy()
    {
        Destroy(ShipRTTObj);
    }

    IEnumerator Start()
    {
        AssetLoader loader = new AssetLoader();
        yield return StartCoroutine(loader.Load(PathConfig.ShipRTTPath));

        if (loader.obj != null)
        {
			ShipRTTObj = Instantiate(loader.obj) as GameObject;
			ShipRTTObj.transform.parent = Game.UICameraTransform;
			
            // Moving this object under the UI camera for a moment makes localPosition read in
            // camera space. The original parent is restored afterwards. Any inspector value of
            // Postion is overwritten.
            GameObject oldparent = this.gameObject.transform.parent.gameObject;

            this.gameObject.transform.parent = Game.UICameraTransform;
            Postion = this.gameObject.transform.localPosition;

            ShipRTTObj.transform.localPosition = new Vector3(Postion.x, Postion.y, Postion.z);
            ShipRTTObj.transform.localScale = new Vector3(Scal.x, Scal.y, Scal.z);

            this.gameObject.transform.parent = oldparent.transform;

            ShipRTT rtt11 = ShipRTTObj.GetComponentInChildren<ShipRTT>();
            rtt11.ShipTabID = ShipTabID;
            rtt11.ShipPath = ShipPath;
			rtt11.lightShow.range = lightDistance;
			rtt11.lightShow.intensity = lightEnergy;
            rtt11.mDeployType = this.deployType;

            if (LoadFinish != null)
                LoadFinish(ShipRTTObj);
        }
    }

    public void SetUIModelID(uint uShipTabID, CallBack call)
    {
        ShipTabID = uShipTabID;
        LoadFinish = call;
    }

    public void SetUIModelPath(string strPath, CallBack call)
    {
        ShipPath = strPath;
        LoadFinish = call;
    }

    public void SetUIModelPath(string strPath)
    {
        SetUIModelPath(strPath, null);
    }
}
