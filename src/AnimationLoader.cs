/*
 * Instantiates the prefabs named in path under their matching parent objects, one after another,
 * then plays this object's animation and hides the curtain. The lists are parallel by index: entry
 * i of path, Postion, Scal, EulerAngles and parent together describe one spawned object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnimationLoader : MonoBehaviour
{
    public List<string> path = new List<string>();
    public List<Vector3> Postion = new List<Vector3>();
    public List<Vector3> Scal = new List<Vector3>();
    public List<Vector3> EulerAngles = new List<Vector3>();
    public List<GameObject> parent = new List<GameObject>();

    IEnumerator Start()
    {

        for (int i = 0; i < path.Count;i++ )
        {
            if (path[i].Length == 0)
            {
                continue;
            }
            AssetLoader loadResult = new AssetLoader();
            // Waiting on the nested coroutine makes the loads run one at a time, and obj is read
            // only after Load has finished.
            yield return StartCoroutine(loadResult.Load(path[i]));
            if (loadResult.obj != null)
            {
                GameObject Obj = Instantiate(loadResult.obj) as GameObject;
                Obj.transform.parent = parent[i].transform;
                Obj.transform.localPosition = new Vector3(Postion[i].x, Postion[i].y, Postion[i].z);
                Obj.transform.localScale = new Vector3(Scal[i].x, Scal[i].y, Scal[i].z);
                Obj.transform.localEulerAngles = new Vector3(EulerAngles[i].x, EulerAngles[i].y, EulerAngles[i].z);
                LayerTool.SetLayer(Obj, parent[i].layer);
            }
        }
        // This runs after every entry has been tried, whether or not any load produced an object.
        gameObject.animation.Play();
        Curtain.HideCurtain();
    }
}
