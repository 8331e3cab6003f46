/*
 * Parses an eleven-column row and derives asset paths from it. Columns 0–6 and 8–10 are read
 * directly, column 7 is a '|'-separated item list parsed last, and the accessors rebuild the paths
 * from the stored strings on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class FlyBuildField : Field
    {
        static private string mAtlasFolder = "UI/Icons/";
        public int mIndex;
        public int mType;
        public string mstrPath;
        public int mRandom;
        public int mSpeed;
        public int mCurrencyType;
        public int mCurrencyCount;
        public string mStrUIPath;
        public string mStrSprite;
        public string mStrSpriteName;
        public List<int> mItemList = new List<int>();
        private static uint count = 11;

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
                mIndex         = int.Parse(fields[0]);
                mType          = int.Parse(fields[1]);
                mstrPath       = fields[2];
                mRandom        = int.Parse(fields[3]);
                mSpeed         = int.Parse(fields[4]);
                mCurrencyType  = int.Parse(fields[5]);
                mCurrencyCount = int.Parse(fields[6]);
                mStrUIPath      = fields[8];
                mStrSprite      = fields[9];
                mStrSpriteName  = fields[10];

                // "5|6|7" adds three items; an empty column yields one empty string that int.Parse
                // rejects, so Parse returns false after the other fields are already set.
                string[] ItemList = fields[7].Split('|');
                foreach (string data in ItemList)
                {
                    mItemList.Add(int.Parse(data));
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            return true;
        }

        #region ACCESSORS

        public string AtlasDir
        {
            // Prefixes the sprite column with the fixed "UI/Icons/" folder.
            get { return mAtlasFolder  + mStrSprite; }
        }

        /// <summary>
        /// Keeps only the last '/' segment of mstrPath under "Ship/", so "Models/Ship/boat01"
        /// becomes "Ship/boat01"; a path with no '/' is used whole.
        /// </summary>
        public string BunPath
        {
            get {
                string[] strSplit = mstrPath.Split('/');
                return "Ship/" + strSplit[strSplit.Length - 1];
            }
        }
        /// <summary>
        /// Same rule for the UI path: "Prefabs/Panel" becomes "UI/Component/HomeUI/Panel".
        /// </summary>
        public string BunUIPath
        {
            get {
                string[] strSplit = mStrUIPath.Split('/');
                return "UI/Component/HomeUI/" + strSplit[strSplit.Length - 1];
            }
        }
        #endregion
    }
