/*
 * Pairs a scene GameObject with one stat category, marked serializable so Unity can store the pair
 * inside other components.
 */
using UnityEngine;

[System.Serializable]
public class DetailShipTipBtnInfo
{
    public GameObject EventObj;

    public BtnType PropType;


    /// <summary>
    /// Unity saves enum fields as integers, so reordering or inserting members here changes which
    /// category existing saved entries point to.
    /// </summary>
    public enum BtnType
    {
        AtkInfoDetail,
        DefInfoDetail,
        HpInfoDetail,
        HitInfoDetail,
        MisInfoDetail,
        LeadInfoDetail,
        CritInfoDetail,
        CritDmgInfoDetail,
        SpeedInfoDetail,
        VampireInfoDetail,
    }
}
