/*
 * Parses a nine-column row into an ID and a list of eight integers taken from columns 1–8 in
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public class EyeGradeField : Field
    {
        public int ID;
        public List<int> mGradeList = new List<int>();
        private static uint count = 9;

        public override int GetKey()
        {
            return ID;
        }

        public override uint GetCount()
        {
            return count;
        }

        public override bool Parse(string[] fields)
        {
            try
            {
                ID = int.Parse(fields[0]);
                int fieldIndex = 1;
                // Eight values are read regardless of the reported column count; a row with fewer
                // than nine columns throws and Parse returns false.
                for (int i = 0; i < 8; ++i)
                {
                    mGradeList.Add(int.Parse(fields[fieldIndex++]));
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            return true;
        }
    }
