/*
 * Shows a one-line preview of the latest chat on a UILabel, taken from ChatMgr when the object is
 * enabled and from each OnChatRecordUpdate event. Setting the text only sets mbRefresh. On the
 * next Update the text is measured one character at a time with the label's font. If it is wider
 * than the label, it is cut and "..." is appended.
 */
using UnityEngine;
public class ChatSimpleShow : MonoBehaviour
{
    private UILabel mLabel;
    private bool mbRefresh;

    void Awake()
    {
        mLabel = gameObject.GetComponent<UILabel>();
        // Registered in Awake and removed in OnDestroy, so updates keep arriving while the object
        // is disabled.
        EventMgr.RegisterEvent(EventEnum.OnChatRecordUpdate, OnChatRecordUpdate);
        mbRefresh = true;
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnChatRecordUpdate, OnChatRecordUpdate);
    }

    void OnEnable()
    {
        // Nothing is shown if no non-system chat has arrived yet.
        ChatRecord lo = ChatMgr.GetLatestNotSysChat();
        if (lo != null)
        {
            ShowSimpleChatData(lo);
            mbRefresh = true;
        }
    }

    void OnChatRecordUpdate(EventArgEx arg)
    {
        ChatRecord loRecord = arg.Get<ChatRecord>(0);
        ShowSimpleChatData(loRecord);
        mbRefresh = true;
    }

    private void ShowSimpleChatData(ChatRecord arg)
    {
        string formatStr = ChatMgr.FormatChatContent((ChatChannelType)(arg.mbyChannelType), arg.mstrName, arg.mstrContent, arg.mbyVipLv);
        mLabel.text = formatStr;
    }

    private void Update()
    {
        if (mbRefresh)
        {
            // A missing font leaves mbRefresh set, so the measurement is tried again on later
            // frames.
            UIFont loFont = mLabel.font;
            if(loFont==null)
            {
                return;
            }
            try
            {
                // Line width is divided by the transform's x scale before being compared with
                // printed sizes from the font.
                float fWidth = mLabel.lineWidth / transform.localScale.x;

                string sSub = "...";
                string strOldText = mLabel.text;
                // Measuring starts from the width of "..." so the kept text leaves room for the
                // suffix.
                float fCurULen = loFont.CalculatePrintedSize(sSub, mLabel.supportEncoding, mLabel.symbolStyle).x;
                int iCounter = 0;
                for (; iCounter < strOldText.Length; ++iCounter)
                {
                    // An eight-character run from '[' to ']' that passes the character test below
                    // is treated as a colour tag and adds no width; the counter then jumps past
                    // it.
                    if (strOldText[iCounter] == '[' && iCounter + 7 < strOldText.Length && strOldText[iCounter + 7] == ']')
                    {
                        bool bIsColorFormat = true;
                        for (int iColorCode = 0; iColorCode < 7; ++iColorCode)
                        {
                            //颜色代码
                            //0-9
                            if (strOldText[iCounter + 1] >= '0' && strOldText[iCounter + 1] <= '9')
                            {
                                continue;
                            }
                            else
                                //a - f
                                if (strOldText[iCounter + 1] >= 'a' && strOldText[iCounter + 1] <= 'f')
                                {
                                    continue;
                                }
                                else
                                    //A - F
                                    if (strOldText[iCounter + 1] >= 'A' && strOldText[iCounter + 1] <= 'F')
                                    {
                                        continue;
                                    }
                            bIsColorFormat = false;
                        }
                        if (bIsColorFormat)
                        {
                            iCounter += 7;
                            continue;
                        }
                    }
                    fCurULen += loFont.CalculatePrintedSize(strOldText[iCounter].ToString(), mLabel.supportEncoding, mLabel.symbolStyle).x;
                    if (fCurULen > fWidth)
                    {
                        break;
                    }
                }
                // Text is cut only when the loop stopped early on width; stopping at index 20
                // keeps characters 0 to 19 plus "...", and tags before the cut stay whole.
                if (iCounter > 0 && iCounter != strOldText.Length)
                {
                    strOldText = strOldText.Substring(0, iCounter) + sSub;
                    mLabel.text = strOldText;
                }
                // Cleared only after a successful pass; an exception leaves the flag set and is
                // logged along with the label text.
                mbRefresh = false;
            }
            catch (System.Exception e)
            {
                Debug.LogError("Content = " + mLabel.text + e);
            }
        }
    }
}
