/*
 * Positions and points a guidance arrow using the current guidance table row. Start reads that row
 * and shows one of the ArrowHeadTransform children as the direction, reparenting the arrowhead
 * under it. It then attaches a position-updating component to the shared
 * GuidanceManager.GuidanceArrowheadObj, chosen by the row's index range. Last, it places that
 * object and the two roots from the row's coordinates.
 */
using UnityEngine;

public class Arrowhead : MonoBehaviour
{
    public GameObject ArrowHeadObject;

    public GameObject DirctionRoot;
    public GameObject ShineRoot;

    public Transform[] ArrowHeadTransform;

	// Use this for initialization
	void Start () 
    {
        GuidanceField guidanceField = Table<GuidanceField>.GetField(GuidanceManager.mGuidanceID);
        SetDirection(guidanceField.mDirection);

        // The larger bound is checked first, so each index gets one updater. Above 20000 gets
        // UpDateUIStarPos, 10001 to 20000 gets UpDateUIPosWToS, and 10000 or below gets neither.
        // For example, 25000 never reaches the second branch.
        if (guidanceField.mGuidanceIndex > 20000)
        {
            GuidanceManager.GuidanceArrowheadObj.AddComponent<UpDateUIStarPos>();
        }
        else if (guidanceField.mGuidanceIndex > 10000)
        {
            GuidanceManager.GuidanceArrowheadObj.AddComponent<UpDateUIPosWToS>();
        }

        transform.localScale = Vector3.one;

        SetObjectPosition(new Vector3(guidanceField.mFormX, guidanceField.mFormY, guidanceField.mPosZ), GuidanceManager.GuidanceArrowheadObj);

    }
	
	private void SetDirection(int mDirection)
    {
        // Every direction child is hidden first, so at most one stays visible after this call.
        DisableDirections();

        if (ArrowHeadTransform.Length > 0)
        {
            // An out-of-range direction is clamped rather than rejected. With four transforms, 7
            // becomes 3 and -1 becomes 0.
            mDirection = Mathf.Clamp(mDirection, 0, ArrowHeadTransform.Length - 1);
        }
        else
        {
            // With no direction transforms, every direction stays hidden and the arrowhead is not
            // moved.
            return;
        }

        Transform activeArrowTransform = ArrowHeadTransform[mDirection];
        activeArrowTransform.gameObject.SetActive(true);

        // Reparenting with zero local position and rotation makes the arrowhead take the active
        // child's place and facing exactly.
        ArrowHeadObject.transform.parent = activeArrowTransform;
        ArrowHeadObject.transform.localPosition = Vector3.zero;
        ArrowHeadObject.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }

    private void DisableDirections()
    {
        foreach (Transform childern in ArrowHeadTransform)
        {
            childern.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The z component only sets the target object's depth and keeps its own x and y. The x and y
    /// components move the direction and shine roots instead, and each root keeps its own z.
    /// </summary>
    private void SetObjectPosition(Vector3 relativePos, GameObject targetObject)
    {
        Vector3 pos = targetObject.transform.localPosition;

        targetObject.transform.localScale = Vector3.one;
        targetObject.transform.localPosition = new Vector3(pos.x, pos.y, relativePos.z);

        DirctionRoot.transform.localPosition = new Vector3(relativePos.x, relativePos.y, DirctionRoot.transform.localPosition.z);
        ShineRoot.transform.localPosition = new Vector3(relativePos.x, relativePos.y, ShineRoot.transform.localPosition.z);

    }
}
