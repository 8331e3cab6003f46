/*
 * Shows an explanation text chosen by a UI argument, optionally holding input while open, and
 * resizes its touch area once the text is set. Update does the sizing once after Start, and it
 * turns on dragging only when the scaled text is taller than the clip area.
 */
using UnityEngine;

public class ExplainMainUI : MonoBehaviour
{

    public UILabel ExplainText;
    public UIDraggablePanel DragPanel;
    public UIPanel textpanel;

    int mExplainID = 0;
    bool mbCalcContent = false;
    bool mbLockCamera = false;
    bool mbShow = false;
    void Start()
    {
        mExplainID = UIMgr.GetInstence().GetUIArg<int>(PathConfig.ExplainUI, 0);
        if (UIMgr.GetInstence().GetUIArgCount(PathConfig.ExplainUI) > 1) {
            mbLockCamera = UIMgr.GetInstence().GetUIArg<bool>(PathConfig.ExplainUI, 1);
            // OnEnable runs before Start, so mbShow is already true here and the input hold takes
            // effect on first opening.
            if (mbShow && mbLockCamera) {
                GameInputEx.HoldListener();
            }
        }

        ExplainField pField = Table<ExplainField>.GetField(mExplainID);
        ExplainText.text = pField.strExplain;
        mbCalcContent = true;
    }

    public void OnEnable() {
        if (mbLockCamera) {
            GameInputEx.HoldListener();
        }
        mbShow = true;
    }

    void OnDisable() {
        if (mbLockCamera && mbShow) {
            GameInputEx.RecoverListener();
        }
        mbShow = mbLockCamera = false;
    }
    void OnClick()
    {
        UIMgr.GetInstence().HideUI(PathConfig.ExplainUI);
    }

    void Update()
    { 
        if (!mbCalcContent)
            return;
        mbCalcContent = false;
        Vector2 textSize = ExplainText.relativeSize;
        var box = ExplainText.GetComponent<BoxCollider>();
        box.center = new Vector3(textSize.x / 2, -textSize.y / 2, 0);
        box.size = new Vector3(textSize.x, textSize.y, 0);

       

        float realheight = (ExplainText.transform.localScale.y) * textSize.y;
        float showheight = textpanel.clipRange.w;

        // A local Y scale of 20 times a relative height of 15 gives 300, which exceeds a clip
        // height of 250 and enables dragging.
        if (realheight > showheight)
        {
            DragPanel.enabled = true;
        }
        else
        {
            DragPanel.enabled = false;
        }
    }
}
