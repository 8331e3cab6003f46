// Part of the small working replacement for the NGUI UI kit: UIButtonMessage, a view's click sent on to a script by name.
using UnityEngine;

/// <summary>On a click, sends functionName to target (itself where none is set) with the clicked object, as a view binds tabs.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
