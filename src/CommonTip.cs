/*
 * Shows short on-screen tip messages, one panel per message, each cloned from a template and
 * placed under this object. The static PushMsg sends text to the instance that last ran Awake.
 * Until such an instance exists, the text waits in a static list that Start replays. Each new tip
 * makes the previous newest one fade out fast, and finished panels report back through OnShowEnd
 * so that Update can destroy them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonTip : MonoBehaviour
{	
	public GameObject templatePanel;
	
    List<GameObject> mGarbageObjList = new List<GameObject>();
    CommonTipContent mLastScript = null;
    #region static function

    static CommonTip gScript = null;
    /// <summary>
    /// Before any instance has run Awake, the text is only queued. Once an instance exists, the
    /// sound plays once per message.
    /// </summary>
    public static void PushMsg(string str)
    {
        if (gScript == null)
        {
            if (gStrContents == null)
                gStrContents = new List<string>();
            gStrContents.Add(str);
            return;
        }

        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.stip_Pushmsg;
        PlayNormalSound.sui_AudioSource.audio.Play();
        gScript.PushMsgInfo(str);
    }

    /// <summary>
    /// With no args the dictionary string is used as it is, skipping string.Format, so braces in it
    /// are not parsed; with args, a template "Got {0}" and 5 gives "Got 5".
    /// </summary>
    public static void PushMsg(STRDIC_TYPE aType, params object[] args)
    {
        if (args == null || args.Length == 0)
        {
            PushMsg(StrDicField.GetStr(aType));
            return;
        }

        string str = string.Format(StrDicField.GetStr(aType), args);
        PushMsg(str);
    }
    
    /// <summary>
    /// Clearing mLastScript here keeps the next push from calling into a panel that is already
    /// queued for destruction.
    /// </summary>
    public void OnShowEnd(GameObject obj, CommonTipContent script)
    {
        mGarbageObjList.Add(obj);

        if (script == mLastScript)
            mLastScript = null;
    }
    #endregion


    #region unity dispach life
    void Awake()
    {
        Debug.Log("CommonTip Awake gScript = this");
        gScript = this;
    }
    
    void Start()
    {
        if (gStrContents != null)
        {
            // Awake has already set gScript, so each replayed PushMsg shows its tip instead of
            // appending to the list being enumerated.
            foreach(string str in gStrContents)
            {
                PushMsg(str);
            }

            gStrContents = null;
        }
    }

    void Update()
    {
        if (mGarbageObjList != null && mGarbageObjList.Count > 0)
        {
            foreach (GameObject garbageOne in mGarbageObjList)
            {
                if (garbageOne != null)
                {
                    Destroy(garbageOne);                
                }	
            }

            mGarbageObjList.Clear();
        }
    }
    #endregion


    #region push logic

    void PushMsgInfo(string str)
    {
        NotifyLastObjDisappear(mLastScript);

        // create and init new one
        mLastScript = GetNewContent();
        InitContentObj(mLastScript, str);
    }

    void NotifyLastObjDisappear(CommonTipContent script)
    {
        if (mLastScript != null)
        {
            mLastScript.SetSpeedDisappear();
        }
    }

    /// <summary>
    /// Get a new Content Instance
    /// </summary>
    CommonTipContent GetNewContent()
    {
        // create new one
        CommonTipContent script = null;
        GameObject obj = Instantiate(templatePanel) as GameObject;

        // init local position
        Vector3 localPos = new Vector3();
        localPos = obj.transform.localPosition;
        // Assigning parent keeps the world position, so the template's local position, read just
        // before, is written back and the scale is reset to 1.
        obj.transform.parent = gameObject.transform;
        obj.transform.localPosition = localPos;
        obj.transform.localScale = new Vector3(1, 1 ,1);

        // init content script
        script = obj.GetComponent<CommonTipContent>();

        return script;
    }

    void InitContentObj(CommonTipContent script, string str)
    {
        script.SetDisappearCallBack(OnShowEnd);
        script.BeginLogic(str);
    }

    #endregion

    #region cache for push msg

    static List<string> gStrContents = null;

    #endregion
}
