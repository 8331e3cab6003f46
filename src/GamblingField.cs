/*
 * Parses a seven-column row: four integers, a '|'-separated pool ID list in column 4, a single
 * pool ID in column 5 and a '|'-separated combining ID list in column 6.
 */
using System;
using UnityEngine;


public class GamblingField : Field
{
        private const uint count = 7;
        public int ID;
        public int miFreeTimePerDay;
        public int miCostMoney1;
        public int miCostMoney10;
        public int[] mPoolIDs;
        public int miPoolID;
        public int[] miCombiningIDs;

        public override int GetKey()
        {
            return ID;
        }

        public override uint GetCount()
        {
            return (uint)count;
        }

        public override bool Parse(string[] fields)
        {
            try
            {
                ID              = int.Parse(fields[0]);
                miFreeTimePerDay= int.Parse(fields[1]);
                miCostMoney1    = int.Parse(fields[2]);
                miCostMoney10   = int.Parse(fields[3]);                

                // Each list array is sized from the split count, so "11|12|13" gives a
                // three-element mPoolIDs; an empty column splits to one empty string that
                // int.Parse rejects, failing the row.
                String[] strArr = fields[4].Split( '|' );
                int iArrCount   = strArr.Length;
                mPoolIDs     = new int[iArrCount];
                for ( int i = 0; i < iArrCount; i ++ )
                {
                    mPoolIDs[ i ] = int.Parse( strArr[i] );
                }
                
                miPoolID        = int.Parse(fields[5]);
                // The same split-and-size pattern reuses strArr and iArrCount for the combining
                // IDs.
                strArr          = fields[6].Split( '|' );
                iArrCount       = strArr.Length;
                miCombiningIDs  = new int[iArrCount];
                for ( int i = 0; i < iArrCount; i ++ )
                {
                    miCombiningIDs[ i ] = int.Parse( strArr[i] );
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
