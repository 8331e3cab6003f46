/*
 * Parses a four-column row into an ID, an atlas path, an image name and a value that stays as raw
 * text.
 */
using System;
using UnityEngine;
using ProtoBuf;

public class EquipPotentialField : Field {
    const uint count = 4;
    public int mID;                     // id
    public string mAltas;            // 图片资源路径
    public string mImageName;           // 图片名称
    public string mValue;               // 提升的值
    public override int GetKey() {
        return mID;
    }
    public override uint GetCount() {
        return count;
    }

    public override bool Parse(string[] fields) {
        try {
            mID = int.Parse(fields[0]);
            // The atlas path is placed under the Game.LanguageText folder, so a column value
            // "Gems" becomes Game.LanguageText + "/Gems".
            mAltas = Game.LanguageText + "/" + fields[1];
            mImageName = fields[2];
            mValue = fields[3];
        } catch (Exception e) {
            Debug.LogException(e);
            return false;
        }
        return true;
    }
}
