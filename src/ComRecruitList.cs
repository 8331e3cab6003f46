/*
 * Lays out a horizontal row of up to ten reused slot objects and fills them either from the
 * recruit pool or from the player's own commanders. The slots are created once in Awake; each fill
 * activates and places the ones in use and hides the rest. The left and right arrow objects depend
 * on the scroll bar value and on mDataCount, the count of shown items, which InitRecruit, InitSelf
 * and DelFlush recount from zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComRecruitList : MonoBehaviour
{
    public GameObject CommanderTemplate;
    public GameObject Left;
    public GameObject Right;
    public UIScrollBar ScrollBar;
    /// <summary>
    /// This is the horizontal distance between slot centres. With 128, slot i sits at x = 10 + (i +
    /// 0.5) * 128, so slot 0 is at 74 and slot 1 at 202.
    /// </summary>
    public int spacing = 128;
    /// <summary>
    /// This is the number of slots shown without scrolling; arrows and dragging only come into play
    /// above it.
    /// </summary>
    public int MaxCount = 3;
    private int mDataCount;


    private List<GameObject> mObjList = new List<GameObject>();
    
	void Awake ()
    {
        // Ten slots are made up front, and the loops that index mObjList up to 10 assume that
        // count.
        for (int i = 0; i < 10; i++)
        {
            GameObject newGd = NGUITools.AddChild(gameObject, CommanderTemplate);
            mObjList.Add(newGd);
        }
        ScrollBar.onChange = OnScrollChange;
        Left.SetActive(false);
        Right.SetActive(false);
	}

    public void InitRecruit()
    {
        mDataCount = 0;
        int i=0; 
        for (i = 0; i < Player.CommanderRecruit.Count; i++)
        {
            GameObject go = mObjList[i];
            go.SetActive(true);
            Transform transform = go.transform;
            transform.localPosition = new Vector3(10f + (i + 0.5f) * spacing, 0f, 0f);
            go.GetComponent<ComRecruitSlot>().mSlotID = i;
            go.GetComponent<ComRecruitSlot>().FlushRecruitCMD(Player.CommanderRecruit[i]);
            mDataCount++;
        }

        // Starts at the first unused index and hides slots left over from an earlier, longer fill.
        for (; i < 10; i++)
        {
            mObjList[i].SetActive(false);
        }

        gameObject.GetComponent<UIDraggablePanel>().scale.x = 0f;
    }

    public void InitSelf()
    {
        mDataCount = 0;
        int i = 1;
        int tempIndex = 0;
        foreach (KeyValuePair<long, CommanderArchive> kvp in Player.Commander)
        {
            GameObject go = null;
            // The current commander always takes the first slot; the others fill slots from 1
            // onward in dictionary enumeration order.
            if (kvp.Key == Player.CurCommanderGUID)
            {
                go = mObjList[0];
                tempIndex = 0;
            }
            else
            {
                go = mObjList[i];
                tempIndex = i;
                i++;
            }
            go.SetActive(true);
            Transform transform = go.transform;
            transform.localPosition = new Vector3(10f + (tempIndex + 0.5f) * spacing, 0f, 0f);
            go.GetComponent<ComRecruitSlot>().mSlotID = i;
            go.GetComponent<ComRecruitSlot>().FlushSelfCommander(kvp.Value);
            mDataCount++;
        }

        for (; i < 10; i++)
        {
            mObjList[i].SetActive(false);
        }

        if (Player.Commander.Count <= MaxCount)
        {
            gameObject.GetComponent<UIDraggablePanel>().scale.x = 0f;
        }
        else
        {
            gameObject.GetComponent<UIDraggablePanel>().scale.x = 1f;
        }

        if (Player.Commander.Count > MaxCount)
        {
            Right.SetActive(true);
        }
    }

    public void FlushButton()
    {
        foreach (GameObject go in mObjList)
        {
            go.GetComponent<ComRecruitSlot>().FlushButton();
        }
    }

    public void OnScrollChange( UIScrollBar sb)
    {
        if (mDataCount <= MaxCount)
        {
            Left.SetActive(false);
            Right.SetActive(false);
            return ;
        }

        // Each arrow hides within 0.01 of its end. The left arrow shows once the list is scrolled
        // off the start, and the right arrow shows while it is not at the end.
        Left.SetActive(!(ScrollBar.scrollValue < 0.01f));
        Right.SetActive(!(ScrollBar.scrollValue > 0.99f));
    }

    public void DelFlush(long CommanderGUID)
    {
        mDataCount = 0;
        int index = 0;
        // Hides the removed commander's slot and counts the active slots before it, which gives
        // the position to scroll to afterwards.
        foreach (GameObject go in mObjList)
        {
            if (!go.activeSelf)
            {
                continue;
            }
            if (go.GetComponent<ComRecruitSlot>().mCommanderGUID == CommanderGUID)
            {
                go.SetActive(false);
                break;
            }
            index++;
        }

        int tempIndex = 0;
        // Repacks the remaining active slots to the left to close the gap, and recounts them.
        foreach (GameObject go in mObjList)
        {
            if (!go.activeSelf)
            {
                continue;
            }
            Transform transform = go.transform;
            transform.localPosition = new Vector3(10f + (tempIndex + 0.5f) * spacing, 0f, 0f);
            tempIndex++;
            mDataCount++;
        }
        UIDraggablePanel dragPanel = gameObject.GetComponent<UIDraggablePanel>();
        // With fewer than MaxCount commanders, dragging turns off when the content fits and the
        // panel snaps back to its start.
        if (Player.Commander.Count < MaxCount)
        {
            dragPanel.disableDragIfFits = true;
            dragPanel.ResetPosition();
        }
        else
        {
            dragPanel.disableDragIfFits = false;
        }
        if (Player.Commander.Count > MaxCount)
        {
            Right.SetActive(true);
        }

        // The scroll amount is index divided by the pool size of ten. For example, removing the
        // third shown commander gives index 2 and Scroll(0.2).
        dragPanel.Scroll((float)index/(float)mObjList.Count );
    }

}
