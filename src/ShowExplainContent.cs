/*
 * Shows an explanation text by ID, asks its table to re-layout, and on the next Update sizes the
 * label's BoxCollider to the text.
 */
using UnityEngine;

public class ShowExplainContent : MonoBehaviour {
    public UITable table;
    public UILabel mText;

    public int explainId = -1;
    bool mbCalcContent = false;
	void Start () {
        SetExplainId(explainId);
	}

    public void SetExplainId(int Id)
    {
        explainId = Id;
        ProcShowExplain();
    }
    void ProcShowExplain()
    {
        ExplainField pField = Table<ExplainField>.GetField(explainId);
        mText.text = pField.strExplain;
        table.repositionNow = true;
        mbCalcContent = true;
    }

    void Update()
    {
        if (!mbCalcContent)
            return;
        mbCalcContent = false;
        Vector2 textSize = mText.relativeSize;
        var box = mText.GetComponent<BoxCollider>();
        // Centering at half the width and minus half the height makes the box span right and down
        // from the label's origin; a 200 by 50 text gives a center of (100, -25).
        box.center = new Vector3(textSize.x / 2, -textSize.y / 2, 0);
        box.size = new Vector3(textSize.x, textSize.y, 0);
    }
}
