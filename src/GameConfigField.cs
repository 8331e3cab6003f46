/*
 * Maps an integer configuration key to an unsigned value read from the first two columns of a row.
 */
using System;
using UnityEngine;


public class GameConfigField : Field
    {
        public int mID;             // id
        public uint mValue;
        private static uint count = 3;

        public override int GetKey()
        {
            return mID;
        }

        public override uint GetCount()
        {
            return count;
        }

        public override bool Parse(string[] fields)
        {
            try
            {
                mID = int.Parse(fields[0]);
                mValue = uint.Parse(fields[1]);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A missing key returns 0, so callers cannot tell an absent row from a row whose value is
        /// 0; a negative value column already fails Parse because uint.Parse rejects it.
        /// </summary>
        public static uint GetValue(GameConfigKeys key)
        {
            if (!Table<GameConfigField>.IsHaveField((int)key))
            {
                return 0;
            }
            return Table<GameConfigField>.GetField((int)key).mValue;  
        }
    }
