/*
 * Parses a four-column row keyed by the level in column 0, holding an unsigned number in column 1
 * and two integer counts in columns 2 and 3.
 */
using System;
using UnityEngine;


public class FriendBuildField : Field
    {
        private const uint count = 4;
        public int miLv;
        public uint muNum;
        public int miGivePlayerCount;
        public int miRecvCount;

        public override int GetKey()
        {
            return miLv;
        }

        public override uint GetCount()
        {
            return count;
        }

        public override bool Parse(string[] fields)
        {
            try
            {
                miLv = int.Parse(fields[0]);
                // uint.Parse rejects a negative value here, which fails the whole row.
                muNum = uint.Parse(fields[1]);
                miGivePlayerCount = int.Parse(fields[2]);
                miRecvCount = int.Parse(fields[3]);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            return true;
        }
    }
