/*
 * Parses an eight-column row keyed by the column 0 index into spell and buff IDs plus two tip
 * strings, logging and returning false if any numeric column fails to parse.
 */
using System;
using UnityEngine;
using ProtoBuf;
public class EquipSpellField : Field
    {
        public int mIndex;
        public int mShipSpellBufID;
        public int mShipSpllRand;
        public int mEquipSpellBufID;
        public string mStrTips;
        public int mSpellID;
        public int mValue;
        public string mStrExTips;
        private static uint count = 8;

        public override int GetKey()
        {
            return mIndex;
        }

        public override uint GetCount()
        {
            return count;
        }

        public override bool Parse(string[] fields)
        {
            try
            {
                mIndex = int.Parse(fields[0]);
                mShipSpellBufID = int.Parse(fields[1]);
                mShipSpllRand = int.Parse(fields[2]);
                mEquipSpellBufID = int.Parse(fields[3]);
                // Columns 4 and 7 are stored as raw text, so only the other six columns must hold
                // integers.
                mStrTips = fields[4];
                mSpellID = int.Parse(fields[5]);
                mValue = int.Parse(fields[6]);
                mStrExTips = fields[7];
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            return true; 
        }
    }
