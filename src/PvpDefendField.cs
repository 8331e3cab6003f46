/*
 * Holds one PVP-defense row and keeps a static count of parsed rows. Parse reads columns 0, 2, 3,
 * 5, 6 and 7 into pool, award, box-model and deploy settings.
 */
using UnityEngine;
using System;

public class PvpDefendField : Field
{

    /// <summary>
    /// ID
    /// </summary>
    public int ID;
    /// <summary>
    /// 怪物池管理器ID
    /// </summary>
    public int miPoolID;
    //目标固定奖励物品类型
    public int miFixAwardMoneyType;
    //宝箱模型路径
    public string mstrBoxModelPath;

    // 怪物部署方式
    public int MonsterDeploy;
    // 宝箱怪部署方式
    public int BoxDeploy;
    //目标数量
    private static int miMonsterNum = 0;

    public override int GetKey()
    {
        return ID;
    }

    private static uint count = 8;
    public override uint GetCount()
    {
        return count;
    }

    public override bool Parse(string[] fields)
    {
        try
        {
            ID = int.Parse(fields[0]);
            miPoolID = int.Parse(fields[2]);
            miFixAwardMoneyType = int.Parse(fields[3]);
            mstrBoxModelPath = fields[5];
            BoxDeploy = int.Parse(fields[6]);
            MonsterDeploy = int.Parse(fields[7]);
            // Incremented only after every column has parsed, so GetMaxMonsterNum reports how many
            // rows loaded without error since the type was initialized.
            miMonsterNum += 1;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        return true;
    }

    public static int GetMaxMonsterNum()
    {
        return miMonsterNum;
    }
}
