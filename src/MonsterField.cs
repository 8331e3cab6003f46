/*
 * Holds one monster row. Parse reads 19 columns into combat stats, a skill list, drop ID arrays,
 * display and asset names and an optional tint color. The stat and skill columns tolerate bad text
 * and fall back to 0, while the other numeric columns reject the row on failure. The path
 * properties join fixed folders with the parsed names when read.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Collections.Generic;

public class MonsterField : Field{
	public int ID;//怪物表格ID
	public byte muType;
	public int Armour;//装甲
    public string name;
    public string info;
    public string prefabName;
    public string bundleName;
	public int mLevel;	//级别
	public int[] dropID;//怪物掉落装备的ID
	public int dropCount;//总共需要掉落几件装备
    public int[] sureDropID;//怪物掉落装备的ID
    public int sureDropCount;//总共需要掉落几件装备
    public int battleForce;
    public string mIconAtlas;
    public string mIconSprite;

    public int m_uShoot;			//射击
    public int m_uMiss;				//闪避
    public int m_uAttack;			//攻击
    public int m_uDefence;			//防御
    public int m_uSheild;			//盾值
    public int m_uSpeed;			//速度

    public List<uint> m_Skill = new List<uint>();	//技能

    

    public bool m_ChangeColor;
    public Color m_SpecialColor = Color.white;
	public override int GetKey()
	{
		return ID;
	}
	
	static uint count = 19;
	public override uint GetCount()
	{
		return count;
	}

    static string mDir = "Ship/";
    public string PrefabDir
    {
        get { return mDir + prefabName; }
    }

    public string BundleDir
    {
        get { return mDir + bundleName; }
    }

    /// <summary>
    /// Built once when the type initializes, so it keeps the Game.LanguageText value of that
    /// moment.
    /// </summary>
    static string mIconDir = Game.LanguageText + "/UI/Icons/Shipicon/";
    public string IconAtlasDir
    {
        get { return mIconDir + mIconAtlas; }
    }

    public bool ChangeColor
    {
        get { return m_ChangeColor; }
    }

    public Color SpecialColor
    {
        get { return m_SpecialColor; }
    }

	public override bool Parse(string[] fields)
	{
		try
		{
            ID = int.Parse(fields[0]);
            muType = (byte)int.Parse(fields[1]);
            // Columns 2 to 7 are the six stats, read in order through index, and TryParse leaves 0
            // for blank or bad text. After the skill column, index is 9, which matches the fixed
            // indices that follow.
            int index = 2;
            int.TryParse(fields[index++], out m_uShoot);
            int.TryParse(fields[index++], out m_uMiss);
            int.TryParse(fields[index++], out m_uAttack);
            int.TryParse(fields[index++], out m_uDefence);
            int.TryParse(fields[index++], out m_uSheild);
            int.TryParse(fields[index++], out m_uSpeed);
            string strSkill = fields[index++];
            string[] skills = strSkill.Split('|');
            // Every '|' part adds an entry, with an unparsable part added as 0, so an empty column
            // yields a single 0 skill.
            foreach (string skill in skills)
            {
                uint skillID = 0;
                uint.TryParse(skill, out skillID);
                m_Skill.Add(skillID);
            }

            // Armour mirrors the shield stat rather than coming from its own column.
            Armour		= m_uSheild;
            name		= fields[9];
			string ids	= fields[10];
			// dropCount is the number of '|' parts. Unlike skills, each part must parse or the row
			// is rejected.
			string[] drops = ids.Split('|');
			dropCount = drops.Length;
			dropID = new int[dropCount];
			for(int i=0; i<drops.Length; i++) {
				dropID[i] = int.Parse(drops[i]);
			}
            ids = fields[11];
            drops = ids.Split('|');
            sureDropCount = drops.Length;
			sureDropID = new int[sureDropCount];
            for (int i = 0; i < drops.Length; i++)
            {
                sureDropID[i] = int.Parse(drops[i]);
			}
            
            battleForce = int.Parse(fields[12]);
            info = fields[13];
            bundleName = fields[14];
            mLevel = int.Parse(fields[15]);
            mIconAtlas = fields[16];
            mIconSprite = fields[17];

            string color = fields[18];
            if (!string.IsNullOrEmpty(color))
            {
                string[] colorstr = color.Split('|');
                // Only a four-part value enables the tint, read as RGBA floats with the invariant
                // culture so that '.' is the decimal mark in any locale. Otherwise the color stays
                // white and ChangeColor stays false.
                if (colorstr.Length == 4)
                {
                    m_ChangeColor = true;
                    m_SpecialColor = new Color(float.Parse(colorstr[0], CultureInfo.InvariantCulture), float.Parse(colorstr[1], CultureInfo.InvariantCulture), float.Parse(colorstr[2], CultureInfo.InvariantCulture), float.Parse(colorstr[3], CultureInfo.InvariantCulture));
                }
            }
            // Appends the last path segment of bundleName to itself. For example, bundleName "a/b"
            // gives prefabName "a/b/b", and PrefabDir then gives "Ship/a/b/b".
            prefabName = bundleName + "/" + Path.GetFileName(bundleName);
        }
		catch(Exception e)
		{
			Debug.LogException(e);
			return false;
		}
		return true;
	}
}
