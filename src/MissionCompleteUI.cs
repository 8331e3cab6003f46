/*
 * Mission-complete popup fed by static state. Callers set reward amounts through the static
 * properties or SetMoney, and a description through SetString, before the prefab starts. Start
 * records the inspector positions of the five icon and label pairs, wires the exit button, lays
 * out the rewards in Init and plays the attached animation. Init shows only rewards above zero,
 * packs them into the recorded slots in a fixed order and moves a lone reward to the centre slot.
 * Exit or a click on the popup hides it through UIMgr and resets all static values with Clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionCompleteUI : MonoBehaviour 
{
    // 经验标签
    public UILabel ExpLabel;

    // 金钱标签
    public UILabel MoneyLabel;

    // 绑定矿
    public UILabel OreLabel;

    // 钻石
    public UILabel SeniorLabel;

    // 金币
    public UILabel TokenLabel;

    // 退出按钮
    public GameObject objExit;

    /// <summary>
    /// The amounts are static, so they can be filled before any instance exists. They persist until
    /// Clear.
    /// </summary>
    private static int msExp;

    private static int msMoney;

    private static int msOre;

    private static int msSenior;

    private static int msToken;

    public UISprite mExpSprite;

    public UISprite mMoneySprite;

    public UISprite mOreSprite;
    
    public UISprite mSenOreSprite;

    public UISprite mTokenSprite;

    public UILabel DescribInfo;

    /// <summary>
    /// Index of the slot a single reward moves to. Start sets it to 4, the token pair's original
    /// position.
    /// </summary>
    private int miCenterPosIdx;

    /// <summary>
    /// Original local positions in the order exp, money, ore, senior ore, token. Init reuses them
    /// as packing slots.
    /// </summary>
    private List<Vector3> mSpritePosList = new List<Vector3>();

    private List<Vector3> mLabelPosList = new List<Vector3>();

    public static int ExpValue
    {
        get  { return msExp;      }
        set  { msExp = value;     }
    }

    public static int MoneyValue
    {
        get  { return msMoney;    }
        set  { msMoney = value;   }
    }

    public static int OreValue
    {
        get  { return msOre;      }
        set  { msOre = value;     }
    }

    public static int SeniorValue
    {
        get  { return msSenior;   }
        set  { msSenior = value;  }
    }

    public static int TokenValue
    {
        get  { return msToken;    }
        set  { msToken = value;   }
    }

    /// <summary>
    /// Stores the amount for one currency. The int cast turns values above int.MaxValue negative,
    /// and Init then hides them. Types without a case are ignored, and experience is set only
    /// through ExpValue.
    /// </summary>
    public static void SetMoney(CurrencyType nType, uint nCount)
    {
        switch (nType)
        {
            case CurrencyType.TOKEN:
                {
                    TokenValue = (int)nCount;
                }
                break;
            case CurrencyType.MONEY:
                {
                    MoneyValue = (int)nCount;
                }
                break;
            case CurrencyType.ORE:
                {
                    OreValue = (int)nCount;
                }
                break;
            case CurrencyType.SENIORORE:
                {
                    SeniorValue = (int)nCount;
                }
                break;
        }
    }

    /// <summary>
    /// Optional description. Init overwrites the label only when this text is non-empty.
    /// </summary>
    private static string mszString = string.Empty;

    public static void SetString(string str)
    {
        mszString = str;
    }

    void Start () 
    {
        // Positions are captured before Init moves anything, in the same order Init checks the
        // rewards.
        mSpritePosList.Add(mExpSprite.transform.localPosition);
        mSpritePosList.Add(mMoneySprite.transform.localPosition);
        mSpritePosList.Add(mOreSprite.transform.localPosition);
        mSpritePosList.Add(mSenOreSprite.transform.localPosition);
        mSpritePosList.Add(mTokenSprite.transform.localPosition);

        mLabelPosList.Add(ExpLabel.transform.localPosition);
        mLabelPosList.Add(MoneyLabel.transform.localPosition);
        mLabelPosList.Add(OreLabel.transform.localPosition);
        mLabelPosList.Add(SeniorLabel.transform.localPosition);
        mLabelPosList.Add(TokenLabel.transform.localPosition);

        miCenterPosIdx = 4;

        // The handler is added in Start, so it is wired once per instance.
        UIEventListener.Get(objExit).onClick += OnClkExit;
        Init();

        // Requires an Animation component on the same object.
        Animation anim = gameObject.GetComponent<Animation>();
        anim.enabled = true;
        anim.Play();
    }

    void OnClkExit(GameObject obj)
    {
        UIMgr.GetInstence().HideUI(PathConfig.QuestcompleteUI);
        Clear();        
    }

    void Init()
    {
        // Everything starts hidden, so only non-zero rewards appear.
        ExpLabel.gameObject.SetActive(false);
        MoneyLabel.gameObject.SetActive(false);
        OreLabel.gameObject.SetActive(false);
        SeniorLabel.gameObject.SetActive(false);
        TokenLabel.gameObject.SetActive(false);
        mExpSprite.gameObject.SetActive(false);
        mMoneySprite.gameObject.SetActive(false);
        mOreSprite.gameObject.SetActive(false);
        mSenOreSprite.gameObject.SetActive(false);
        mTokenSprite.gameObject.SetActive(false);

        GameObject sprite = null;
        GameObject label = null;

        // Next free slot, taken and advanced by each reward shown. For example, with only money
        // 100 and token 5, money lands in slot 0 and token in slot 1.
        int nPosIdx = 0;

        if (ExpValue > 0)
        {
            ExpLabel.text = ExpValue.ToString();
            ExpLabel.gameObject.SetActive(true);
            ExpLabel.gameObject.transform.localPosition = mLabelPosList[nPosIdx];

            mExpSprite.gameObject.SetActive(true);
            mExpSprite.gameObject.transform.localPosition = mSpritePosList[nPosIdx];

            sprite = mExpSprite.gameObject;
            label = ExpLabel.gameObject;

            ++nPosIdx;
        }

        if (MoneyValue > 0)
        {
            MoneyLabel.text = MoneyValue.ToString();
            MoneyLabel.gameObject.SetActive(true); 
            MoneyLabel.transform.localPosition = mLabelPosList[nPosIdx];

            mMoneySprite.gameObject.SetActive(true);
            mMoneySprite.transform.localPosition = mSpritePosList[nPosIdx];

            sprite = mMoneySprite.gameObject;
            label = MoneyLabel.gameObject;

            ++nPosIdx;
        }

        if (OreValue > 0)
        {
            OreLabel.text = OreValue.ToString();
            OreLabel.gameObject.SetActive(true);
            OreLabel.transform.localPosition = mLabelPosList[nPosIdx];

            mOreSprite.gameObject.SetActive(true);
            mOreSprite.transform.localPosition = mSpritePosList[nPosIdx];

            sprite = mOreSprite.gameObject;
            label = OreLabel.gameObject;

            ++nPosIdx;
        }

        if (SeniorValue > 0)
        {
            SeniorLabel.text = SeniorValue.ToString();
            SeniorLabel.gameObject.SetActive(true); 
            SeniorLabel.transform.localPosition = mLabelPosList[nPosIdx];

            mSenOreSprite.gameObject.SetActive(true);
            mSenOreSprite.transform.localPosition = mSpritePosList[nPosIdx];

            sprite = mSenOreSprite.gameObject;
            label = SeniorLabel.gameObject;

            ++nPosIdx;
        }

        if (TokenValue > 0)
        {
            TokenLabel.text = TokenValue.ToString();
            TokenLabel.gameObject.SetActive(true); 
            TokenLabel.transform.localPosition = mLabelPosList[nPosIdx];

            mTokenSprite.gameObject.SetActive(true);
            mTokenSprite.transform.localPosition = mSpritePosList[nPosIdx];

            sprite = mTokenSprite.gameObject;
            label = TokenLabel.gameObject;

            ++nPosIdx;
        }

        // With exactly one reward, sprite and label hold that pair, which moves to the centre
        // slot. With none, nothing moves.
        if (nPosIdx == 1)
        {
            sprite.transform.localPosition = mSpritePosList[miCenterPosIdx];
            label.transform.localPosition = mLabelPosList[miCenterPosIdx];
        }

        if (!string.IsNullOrEmpty(mszString))
        {
            DescribInfo.text = mszString;
        }
    }

    public static void Clear()
    {
        // Resets every shared value, so the next popup shows no stale rewards.
        ExpValue = 0;
        MoneyValue = 0;
        OreValue = 0;
        SeniorValue = 0;
        TokenValue = 0;
        mszString = string.Empty;
    }

    void OnClick()
    {
        // Same behaviour as the exit button.
        UIMgr.GetInstence().HideUI(PathConfig.QuestcompleteUI);
        Clear();
    }
}
