/*
 * Maps one 23-column row of the technique table onto fields: an ID, stat bonuses, an equip
 * position, three level-up rates, costs with their currency types, a type, a description, and
 * image and name strings. Parse reads each column by its fixed position.
 */
using System;
using UnityEngine;

//配置文件_技法配置
public class MagicAddField : Field //配置文件_技法配置
{
    const uint count = 23;
    public int miID;//id
    public int miHit;
    public int miMiss;
    public int miAttack;
    public int miDefence;
    public int miMaxHp;
    public int miSpeed;
    public int miCrit;
    public int miCritDamage;
    public int miVampire;
    public int miEquipPos;
    public int miLvUp1Rate;
    public int miLvUp2Rate;
    public int miLvUp3Rate;
    public int miLvUpMoneyType;
    public int miLvUpMoney;
    public int miMagicAddMoneyType;
    public int miMagicAddMoney;
    public string mstrLvupDes;
    public int miType; // 功法类型
    public string mstrImgSet;
    public string mstrImg;  
    public string mstrName;

    public MagicAddField() { }

    public override int GetKey()
    {
        return miID;
    }
    
    public override uint GetCount()
    {
        return count;
    } 

    public override bool Parse(string[] fields)
    {
        try
        {
            // A column that fails to parse throws; the catch logs the error and returns false, and
            // any fields set before the failure keep their new values.
            miID= Int32.Parse(fields[0]);
            miHit = Int32.Parse(fields[1]);
            miMiss = Int32.Parse(fields[2]);
            miAttack = Int32.Parse(fields[3]);
            miDefence = Int32.Parse(fields[4]);
            miMaxHp = Int32.Parse(fields[5]);
            miSpeed = Int32.Parse(fields[6]);
            miCrit = Int32.Parse(fields[7]);
            miCritDamage = Int32.Parse(fields[8]);
            miVampire = Int32.Parse(fields[9]);
            miEquipPos = Int32.Parse(fields[10]);
            miLvUp1Rate = Int32.Parse(fields[11]);
            miLvUp2Rate = Int32.Parse(fields[12]);
            miLvUp3Rate = Int32.Parse(fields[13]);
            miLvUpMoneyType = Int32.Parse(fields[14]);
            miLvUpMoney = Int32.Parse(fields[15]);
            miMagicAddMoneyType = Int32.Parse(fields[16]);
            miMagicAddMoney = Int32.Parse(fields[17]);
            // Column 18 is the type and column 19 is the description, which is the reverse of the
            // order in which the fields are declared.
            miType = Int32.Parse(fields[18]);
            mstrLvupDes = fields[19];

            // The image set path gets Game.LanguageText and a slash in front, so a cell "Icons"
            // becomes that value followed by "/Icons". The image and name columns are kept as
            // given.
            mstrImgSet = Game.LanguageText + "/" + fields[20];
            mstrImg = fields[21];
            mstrName = fields[22];
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }

        return true;
    }
}
