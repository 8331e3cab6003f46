/*
 * Lists the spells of one ship family along with the ship's two current spell slots. SetShipGUID
 * first tears down any previous list through OnDisable, then stores the ship type and building id
 * and calls Init. Init takes the family number from the existing ship's archive, or from the type
 * divided by 100 if there is no ship. It then shows the matching family marker, and either the
 * current spells or a string-table hint, and spawns up to nShipSpellMax spell entries in two rows.
 * UseSpellUpdate puts a newly used spell into the first empty slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipSpellUI : MonoBehaviour
{

    public GameObject mAttObj;
    public GameObject mDefObj;
    public GameObject mAddHpObj;
    public GameObject mSpellTemp;
    public UILabel mNotShipTips;

    private uint mShipType;
    private ulong mBuildGUID;
    /// <summary>
    /// Two current-spell slots, each expected to carry a ShipSpeelCurUI; they are indexed 0 and 1
    /// throughout.
    /// </summary>
    public GameObject[] mCurSpellObj = new GameObject[2];

    /// <summary>
    /// Half of nShipSpellMax entries go in the first row, spaced mX apart, and the rest go in a
    /// second row at height mY.
    /// </summary>
    public int nShipSpellMax = 10;
    public float mX = 98;
    public float mY = -202;

    List<GameObject> mUIList = new List<GameObject>();

    void OnEnable()
    {

    }

    /// <summary>
    /// SetShipGUID also calls this as a reset: it clears the type, destroys every spawned entry and
    /// disables the UIPanel.
    /// </summary>
    void OnDisable()
    {
        mShipType = 0;
        foreach(GameObject obj in mUIList)
        {
            GameObject.Destroy(obj);    
        }
        mUIList.Clear();

        gameObject.GetComponent<UIPanel>().enabled = false;
    }

    void OnClickClearSpell1(GameObject obj)
    {
       
    }

    void OnClickClearSpell2(GameObject obj)
    {
        
    }

    void Init()
    {
        // A GUID with Value 0 means no ship of this type exists, so rShip stays null and both
        // slots are cleared as empty.
        GUID guid = ShipInterface.IsShipExist(mShipType);

        ShipArchive rShip = null;
        bool bShipExist = false;
        if (guid.Value != 0)
        {
            rShip = ShipInterface.GetShipArchive(guid);
            bShipExist = true;
        }
        for (int i = 0; i < 2; i++)
        {
            mCurSpellObj[i].GetComponent<ShipSpeelCurUI>().Clear(i, bShipExist);
        }
        mAttObj.SetActive(false);
        mDefObj.SetActive(false);
        mAddHpObj.SetActive(false);
        mNotShipTips.gameObject.SetActive(false);

        uint nOrg_type = 0;
        if (rShip != null)
        {
            nOrg_type = rShip.GetOrgType();
            for (int i = 0; i < 2; i++)
            {
                if (rShip.mnSkill[i] <= 0)
                    continue;

                ShipSpellField tab = Table<ShipSpellField>.GetField(rShip.mnSkill[i]);

                mCurSpellObj[i].GetComponent<ShipSpeelCurUI>().Init(tab, rShip);
            }
        }
        else
        {
            // Without a ship, the family comes from integer division of the type, so 300012 / 100
            // = 3000, and the slot labels are hidden.
            nOrg_type = mShipType / 100;
            for (int i = 0; i < 2; i++)
            {
                mCurSpellObj[i].GetComponent<ShipSpeelCurUI>().mLabel.gameObject.SetActive(false);
            }

            string szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipNotMake).mStrContent;
            BuildingProduceArchive kProduceData = HomeData.GetProduceByBuildGUID(mBuildGUID);
            // The hint switches to the ShipMakeing string when this building's production record
            // has ship data with the same make type.
            if (null != kProduceData && null != kProduceData.mShipData && kProduceData.mShipData.mMakeType == mShipType)
                szTips = Table<StrDicField>.GetField((int)STRDIC_TYPE.ShipMakeing).mStrContent;

            mNotShipTips.text = szTips;
            mNotShipTips.gameObject.SetActive(true);
        }


        // Only families 3000, 3001 and 3002 have a marker object; any other family shows none.
        if(nOrg_type == 3000)
        {
            mAttObj.SetActive(true);
        }
        else if(nOrg_type == 3001)
        {
            mAddHpObj.SetActive(true);
        }
        else if(nOrg_type == 3002)
        {
            mDefObj.SetActive(true);
        }

        int nCount = 0;
        // Keeps table rows whose mShipID divided by 100 equals the family, in table order, until
        // nShipSpellMax entries are placed.
        foreach (ShipSpellField val in Table<ShipSpellField>.GetElemAt())
        {
            if (val.mShipID / 100 != nOrg_type)
                continue;
            
            if (nCount >= nShipSpellMax)
                break;

            GameObject temp = GameObject.Instantiate(mSpellTemp) as GameObject;
            Transform mTran = temp.transform;
            mTran.parent = gameObject.transform;
            Vector3 mPos = mSpellTemp.transform.localPosition;
            // With the default max of 10, entries 0 to 4 sit at the template's x plus nCount * mX.
            // Entry 7 goes to the second row at x + 2 * 98 and y = -202.
            if (nCount < nShipSpellMax/2)
            {
                mPos.x += nCount * mX;
            }
            else
            {
                mPos.x += (nCount - (nShipSpellMax/2)) * mX;
                mPos.y = mY;
            }

            mTran.localPosition = mPos;
            mTran.localScale = new Vector3(1, 1, 1);
            temp.SetActive(true);
            temp.GetComponent<ShipSpellChildUI>().Init(rShip ,val, nOrg_type , this);
            mUIList.Add(temp);

            ++nCount;
        }

    }

    public void SetShipGUID(long nGUID, uint uShipType, ulong uBuildGUID)
    {
        // Resets through OnDisable before Init, so the entries from the previous ship are
        // destroyed first.
        OnDisable();
        mShipType = uShipType;
        mBuildGUID = uBuildGUID;
        Init();
    }

    /// <summary>
    /// Fills the first slot whose nSpellID is not positive; if both slots already hold spells,
    /// nothing changes.
    /// </summary>
    public void UseSpellUpdate(ShipArchive rShip, ShipSpellField tab)
    {
        for (int i = 0; i < 2; i++)
        {
            if (mCurSpellObj[i].GetComponent<ShipSpeelCurUI>().nSpellID <= 0)
            {
                mCurSpellObj[i].GetComponent<ShipSpeelCurUI>().Init(tab, rShip);

                if (gameObject.GetComponent<PanelLoader>() == null)
                {
                    gameObject.AddComponent<PanelLoader>();
                }
                break;
            }
        }
    }
}
