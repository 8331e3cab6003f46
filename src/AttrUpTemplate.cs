/*
 * A UI row showing an attribute name and value; OnFinish destroys its own game object.
 */
using UnityEngine;

public class AttrUpTemplate : MonoBehaviour {
    public UILabel Name;
    public UILabel AttrValue;

    public void Init(string szName, string szValue)
    {
        Name.text = szName;
        AttrValue.text = szValue;
    }

    public void OnFinish()
    {
        Object.Destroy(gameObject);
    }
}
