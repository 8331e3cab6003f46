/*
 * Parses a four-column camera setup row into an ID, an entry camera distance and two rotations.
 */
using System;
using UnityEngine;


public class FubenSetupField : Field
{
        public int ID;
        public float mEnterCameraDist;
        public float X_Rotate;
        public float Y_Rotate;
        private static uint count = 4;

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
                ID          = int.Parse(fields[0]);
                // The float fields are filled through int.Parse, so each column must be a whole
                // number; "12.5" throws and Parse returns false.
                mEnterCameraDist = int.Parse(fields[1]);
                X_Rotate = int.Parse(fields[2]);
                Y_Rotate = int.Parse(fields[3]);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            return true;
        }
}
