/*
 * Keeps an NGUI panel's widgets static except right after its table repositions: they are made
 * non-static then and made static again on the second LateUpdate.
 */
using UnityEngine;
public class DragPanelRefresh : MonoBehaviour {

    UIPanel mPanel;
    bool mbDirty;
    int miCount = 0;
	// Use this for initialization
	void Start ()
    {
        UITable table = gameObject.GetComponent<UITable>();
        if (table != null)
            table.onReposition += onResponse;

        mPanel = gameObject.GetComponent<UIPanel>();
   
	}

    void onResponse()
    {
        mbDirty = true;
        miCount = 1;

        if (mPanel)
        {
            mPanel.widgetsAreStatic = false;
        }
    }

    void LateUpdate()
    {
        // The counter of 1 is spent in the first LateUpdate, so the widgets stay non-static for
        // one full frame.
        if (mbDirty && miCount == 0)
        {
            if (mPanel)
            {
                mPanel.widgetsAreStatic = true;
            }

            mbDirty = false;
        }
        if (miCount > 0)
            miCount--;
    }


}
