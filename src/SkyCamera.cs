/*
 * Turns the space sky camera around its own axes through static calls and blanks its view while a
 * battle player is shown. Start records the instance for the static methods and registers the
 * battle events, which OnDestroy removes. The culling mask is saved when the battle player appears
 * and restored when that battle ends.
 */
using UnityEngine;

public class SkyCamera : MonoBehaviour
{
    private static int mCameraLayer = 0;

    private static SkyCamera mSelf = null;

    void Start ()
    {
        mSelf = this;
        transform.position = Vector3.zero;

        EventMgr.RegisterEvent(EventEnum.OnBattlePlayerShow, OnBattlePlayerShow);
        EventMgr.RegisterEvent(EventEnum.OnBattlePlayerEnd, OnBattlePlayerEnd);
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerShow, OnBattlePlayerShow);
        EventMgr.UnRegisterEvent(EventEnum.OnBattlePlayerEnd, OnBattlePlayerEnd);
    }

    public void SelfRotateX(float angle)
    {
        // The angle is divided by 100 and converted from degrees to radians, the unit that
        // RotateAroundLocal takes. Example: 100 gives about 0.01745 radians, which is one degree.
        float rotateValue = (float)((Mathf.PI / 180) * angle / 100);
        transform.RotateAroundLocal(transform.right, rotateValue);
    }

    public void SelfRotateY(float angle)
    {
        float rotateValue = (float)((Mathf.PI / 180) * angle / 100);
        transform.RotateAroundLocal(transform.up, rotateValue);
    }

    private void OnBattlePlayerShow(EventArgEx arg)
    {
        Camera cmr = GetComponent<Camera>();
        // The mask is saved before it is zeroed so OnBattlePlayerEnd can restore it. If Show
        // arrives twice without an End between them, the saved value becomes 0.
        mCameraLayer = cmr.cullingMask;
        cmr.cullingMask = 0;
    }

    private void OnBattlePlayerEnd(EventArgEx arg)
    {
        Camera cmr = GetComponent<Camera>();
        // The saved mask is meaningful only after OnBattlePlayerShow, so these events must arrive
        // in Show-then-End order.
        cmr.cullingMask = mCameraLayer;
        mCameraLayer = 0;
    }

    public static void RotateX(float angle)
    {
        if (mSelf != null)
        {
            mSelf.SelfRotateX(angle);
        }
    }
    public static void RotateY(float angle)
    {
        if (mSelf != null)
        {
            mSelf.SelfRotateY(angle);
        }
    }
}
