/*
 * Describes a map transfer link read from nine integer columns: an ID, a source map with its
 * position, and a destination map with its position. If a column fails to parse, the error is
 * logged and Parse returns false.
 */
using System;
using UnityEngine;

// 地图传送点数据
public class MapTransferField : Field
{
    const uint count = 9;

    public int ID;
    public int SrcMapID;
    public int SrcPosX;
    public int SrcPosY;
    public int SrcPosZ;
    public int DstMapID;
    public int DstMapPosX;
    public int DstMapPosY;
    public int DstMapPosZ;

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
            ID = Int32.Parse(fields[0]);
            SrcMapID = Int32.Parse(fields[1]);
            SrcPosX = Int32.Parse(fields[2]);
            SrcPosY = Int32.Parse(fields[3]);
            SrcPosZ = Int32.Parse(fields[4]);
            DstMapID = Int32.Parse(fields[5]);
            DstMapPosX = Int32.Parse(fields[6]);
            DstMapPosY = Int32.Parse(fields[7]);
            DstMapPosZ = Int32.Parse(fields[8]);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only the destination has a Vector3 accessor, and it builds a new vector from the integer
    /// coordinates on each read. The source position stays as raw fields.
    /// </summary>
    public Vector3 DstPos { get { return new Vector3(DstMapPosX, DstMapPosY, DstMapPosZ); } }
}
