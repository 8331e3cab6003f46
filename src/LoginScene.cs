/*
 * Builds the login backdrop. Each LoginObjectData entry names an asset to load plus the local
 * position, rotation and scale of its instance under this object. Loading runs as a coroutine, one
 * asset at a time, and finishes by putting the object on the Story layer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoginScene : MonoBehaviour
{
    public LoginObjectData[] objDataList;

    GameObject mSelfObj;
    public GameObject SelfObjCache
    {
        get
        {
            if (mSelfObj == null)
            {
                mSelfObj = gameObject;
            }
            return mSelfObj;
        }
        set
        {
            mSelfObj = value;
        }
    }
    Transform mSelfTrans;
    public Transform TransCache
    {
        get
        {
            if (mSelfTrans == null)
            {
                mSelfTrans = transform;
            }
            return mSelfTrans;
        }
    }

    //关卡加载
    public System.Collections.IEnumerator LoginSceneLoad()
    {
        AssetLoader al = new AssetLoader();
        foreach (var objData in objDataList )
        {
            yield return StartCoroutine(al.Load(objData.ObjectDir));
            if (al.obj != null )
            {
                GameObject newObj = (GameObject)Instantiate(al.obj);
                newObj.transform.parent = TransCache;
                newObj.transform.localPosition = objData.Position;
                // Rotation holds Euler angles in degrees.
                newObj.transform.localRotation = Quaternion.Euler(objData.Rotation);
                newObj.transform.localScale = objData.Scale;
            }
            // Cleared so that a failed load of the next entry does not instantiate this asset a
            // second time.
            al.obj = null;
        }
        LayerTool.SetLayer(SelfObjCache, LayerMask.NameToLayer("Story"));
    }
}


[System.Serializable]
public class LoginObjectData
{
    public string ObjectDir = string.Empty;
    public Vector3 Position;
    public Vector3 Rotation;
    public Vector3 Scale;
}
