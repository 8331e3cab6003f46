/*
 * Gender selection screen. OnEnable resets both portraits, the buttons and the tweens. Choosing a
 * side hides the other side, stops the chosen side's tweens and schedules timed steps: control
 * objects, a complete marker, repeating status tips, and finally DelaySelectSex. DelaySelectSex
 * writes the choice to CreateRoleGameState.Role, stops the tips, restores the portrait positions
 * and swaps this screen for the name UI. Back returns to the Login state.
 */
using UnityEngine;

public class RoleSexUI : MonoBehaviour
{
    public GameObject BlackPoint;
    public GameObject[] manControlAry;
    public GameObject[] womanControlAry;

    public GameObject BackBtn;
    public GameObject ManBtn;
    public GameObject WomanBtn;

    public GameObject manBack;
    public GameObject womanBack;

    public GameObject manComplete;
    public GameObject womanComplete;

    public UISprite manbakSprite;
    public UISprite womanbakSprite;

    public UISprite manSprite;
    public UISprite womanSprite;

    public GameObject[] shinneObj;
    public float delayNextTime = 5;
    public float heartAniTime = 1.5f;
    public float delayShowAniTime = 0.5f;
    public float delayShowCompleteTime = 3f;

    /// <summary>
    /// Three status texts shown in order by HeartAnimation; mTextIndex is the next one to show.
    /// </summary>
    string[] showTextAry = new string[3];
    int mTextIndex;

    private Vector3 mManBackPos = Vector3.zero;
    private Vector3 mWomanBackPos = Vector3.zero;
    /// <summary>
    /// Stays Man until a button is clicked.
    /// </summary>
    private CreateRoleGameState.RoleType mSelRoleType = CreateRoleGameState.RoleType.Man;

    void Start()
    {
        UIEventListener.Get(BackBtn).onClick = OnBack;
        UIEventListener.Get(ManBtn).onClick = OnMan;
        UIEventListener.Get(WomanBtn).onClick = OnWoman;

        // Starting positions, restored in DelaySelectSex after the selection animation has moved
        // the portraits.
        mManBackPos = manBack.transform.position;
        mWomanBackPos = womanBack.transform.position;

        showTextAry[0] = StrDicField.GetStr(STRDIC_TYPE.checkidentityinfo);
        showTextAry[1] = StrDicField.GetStr(STRDIC_TYPE.initplayerdata);
        showTextAry[2] = StrDicField.GetStr(STRDIC_TYPE.finishplayerdata);

        // The shinneObj objects are hidden until ShowShinne only when a UIDelayShowEx is present;
        // otherwise they keep their current active state.
        UIDelayShowEx delayShow = this.GetComponent<UIDelayShowEx>();
        if (delayShow != null)
        {
            foreach (GameObject obj in this.shinneObj)
            {
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }

            Invoke("ShowShinne", 1.0f / delayShow.alphaTime / Time.fixedTime);
        }
    }

    private void ShowShinne()
    {
        foreach (GameObject obj in this.shinneObj)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
        }
    }

    void OnEnable()
    {
        manBack.SetActive(true);
        womanBack.SetActive(true);
        ManBtn.SetActive(true);
        WomanBtn.SetActive(true);

        manComplete.SetActive(false);
        womanComplete.SetActive(false);

        // Both back sprites start at depth 3, and the chosen one drops to 1 on selection.
        manbakSprite.depth = 3;
        womanbakSprite.depth = 3;

        manBack.GetComponent<TweenPosition>().enabled = true;
        womanBack.GetComponent<TweenPosition>().enabled = true;
        manbakSprite.GetComponent<TweenAlpha>().enabled = true;
        womanbakSprite.GetComponent<TweenAlpha>().enabled = true;
        manSprite.GetComponent<TweenScale>().enabled = true;
        womanSprite.GetComponent<TweenScale>().enabled = true;

        // Control objects start hidden and are shown for the chosen gender in DelayAniShow.
        for (int i = 0; i < manControlAry.Length; ++i)
        {
            manControlAry[i].SetActive(false);
            womanControlAry[i].SetActive(false);
        }
        BlackPoint.SetActive(false);
    }

    void OnBack(GameObject obj)
    {
        GameState.ChangeState("Login");
    }

    void OnMan(GameObject obj)
    {
        manBack.SetActive(true);
        womanBack.SetActive(false);
        ManBtn.SetActive(false);
        WomanBtn.SetActive(false);
        manBack.animation.Play();
        manBack.GetComponent<TweenPosition>().enabled = false;
        manbakSprite.depth = 1;
        manbakSprite.GetComponent<TweenAlpha>().enabled = false;
        manSprite.GetComponent<TweenScale>().enabled = false;

        mSelRoleType = CreateRoleGameState.RoleType.Man;

        Invoke("DelayShowComplete", delayShowCompleteTime);
        Invoke("DelayAniShow", delayShowAniTime);
        Invoke("DelaySelectSex", delayNextTime);
        // With the defaults: controls at 0.5 s, complete marker at 3 s, tips at 1, 2.5 and 4 s,
        // and the switch at 5 s, which cancels the repeat before its 5.5 s call.
        InvokeRepeating("HeartAnimation", 1f, heartAniTime);
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sman_speak;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    void OnWoman(GameObject obj)
    {
        womanBack.SetActive(true);
        manBack.SetActive(false);
        ManBtn.SetActive(false);
        WomanBtn.SetActive(false);
        womanBack.animation.Play();
        womanBack.GetComponent<TweenPosition>().enabled = false;
        womanbakSprite.depth = 1;
        womanbakSprite.GetComponent<TweenAlpha>().enabled = false;
        womanSprite.GetComponent<TweenScale>().enabled = false;

        mSelRoleType = CreateRoleGameState.RoleType.Woman;

        Invoke("DelayShowComplete", delayShowCompleteTime);
        Invoke("DelayAniShow", delayShowAniTime);
        Invoke("DelaySelectSex", delayNextTime);
        InvokeRepeating("HeartAnimation", 1f, heartAniTime);
        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.swoman_speak;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }

    void DelayShowComplete()
    {
        if (mSelRoleType == CreateRoleGameState.RoleType.Man)
        {
            manComplete.SetActive(true);
        }
        else
        {
            womanComplete.SetActive(true);
        }
    }

    void DelayAniShow()
    {
        for (int i = 0; i < manControlAry.Length; ++i)
        {
            if (mSelRoleType == CreateRoleGameState.RoleType.Man)
            {
                manControlAry[i].SetActive(true);
            }
            else
            {
                womanControlAry[i].SetActive(true);
            }
        }
        BlackPoint.SetActive(true);
    }

    void HeartAnimation()
    {
        // Stops pushing tips once all three texts are shown; the repeat keeps running until
        // DelaySelectSex cancels it.
        if (mTextIndex >= showTextAry.Length)
        {
            return;
        }
        CommonTip.PushMsg(showTextAry[mTextIndex]);
        mTextIndex++;
    }

    void DelaySelectSex()
    {
        CancelInvoke("HeartAnimation");
        // Reset so that a later selection shows all three texts again.
        mTextIndex = 0;

        CreateRoleGameState.Role = mSelRoleType;
        this.gameObject.SetActive(false);
        // RoleNameUI must already be set by CreateRoleLoader for the name screen to appear.
        CreateRoleGameState.RoleNameUI.SetActive(true);

        this.manBack.transform.position = this.mManBackPos;
        this.womanBack.transform.position = this.mWomanBackPos;

        PlayNormalSound.sui_AudioSource.clip = PlayNormalSound.sselect_Sex;
        PlayNormalSound.sui_AudioSource.audio.Play();
    }
}
