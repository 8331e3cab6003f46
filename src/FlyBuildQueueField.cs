/*
 * Parses a ten-column row into an index, a time and a list of queue values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FlyBuildQueueField : Field
    {
        public int mIndex;
        public int mTime;
        public List<int> mQueueList = new List<int>();
        private static uint count = 10;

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
                mTime  = int.Parse(fields[1]);

                // The loop runs up to the column count, so columns 2–9 fill the list with eight
                // integers in column order; a shorter row throws and Parse returns false.
                for (int i = 2; i < count; ++i)
                    mQueueList.Add(int.Parse(fields[i]));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            return true;
        }
    }
