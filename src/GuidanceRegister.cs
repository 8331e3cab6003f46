/*
 * Marks a UI control as a guidance target. Start registers it with GuidanceManager under ID unless
 * ID is 0, and OnDestroy unregisters it. NGUI click and drag messages go to whatever handlers the
 * manager set, together with GuidanceID.
 */
using System;
using UnityEngine;

public class GuidanceRegister : MonoBehaviour
{
	public enum Type
	{
		None,
		Item,
		Equip,
		Dialog,
		Build,
		BuildShip,
		Tech,
		StarHinge,
        Talent
	}
	public int ID;
	public bool DynamicID;
	public Type type;
    public int GuidanceID;
	public object parameter;
	public VoidDelegate onClick;
	public VectorDelegate onDrag;
    public delegate void VoidDelegate(GameObject go, int nID);
	public delegate void VectorDelegate(GameObject go, Vector2 delta, int nID);

    void OnClick()
	{
        if (onClick != null)
        {
            onClick(gameObject, GuidanceID);
        }
    }

	void OnDrag(Vector2 delta)
	{
        if (onDrag != null)
        {
            onDrag(gameObject, delta, GuidanceID);
        }
	}

	/// <summary>
	/// Returns the existing listener on go, or adds one.
	/// </summary>
	public static GuidanceRegister Get(GameObject go)
	{
		GuidanceRegister listener = go.GetComponent<GuidanceRegister>();
		if (listener == null)
		{
			listener = go.AddComponent<GuidanceRegister>();
		}
		return listener;
	}

	void Start()
	{
		if (ID != 0)
		{
			GuidanceManager.RegisterGuidandceObj(ID, gameObject);
		}
	}

	void OnDestroy()
	{
		if (ID != 0)
		{
			GuidanceManager.UnRegisterGuidandceObj(ID, gameObject);
		}
	}
}
