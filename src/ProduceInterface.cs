/*
 * Keeps the player's building production records in Player.BuildProduce, keyed by building GUID,
 * with lookup, create-on-miss and removal, and adds up storage capacity across the home buildings.
 */
using System.Collections.Generic;

public class ProduceInterface
{
    // 检索生产，bNewFlag = true， 会在没有记录的时候新加一个
    public static BuildingProduceArchive GetProduceArchive(GUID guid, bool bNewFlag)
    {
        // 转换ID
        ulong uuGUID = (ulong)guid.Value;

        // This is a linear scan, and the first record with a matching GUID is returned.
        foreach (BuildingProduceArchive Produce in Player.BuildProduce)
        {
            if (Produce.mBuildGuid == uuGUID)
            {
                return Produce;
            }
        }

        // 找不到并且 boo = false return null
        if (!bNewFlag)
        {
            return null;
        }

        // 添加生产队列
        BuildingProduceArchive produceArch = new BuildingProduceArchive();

        produceArch.mBuildGuid = uuGUID;
        // The new record has only its GUID set and is added to the shared list before it is
        // returned.
        Player.BuildProduce.Add(produceArch);

        return produceArch;
    }

    // 根据guid移除一个生产队列
    public static bool RemoveProduce(GUID guid)
    {
        ulong uuGUID = (ulong)guid.Value;

        foreach (BuildingProduceArchive Produce in Player.BuildProduce)
        {
            if (Produce.mBuildGuid == uuGUID)
            {
                // The method returns right after Remove, so the foreach does not continue over the
                // changed list.
                Player.BuildProduce.Remove(Produce);
                return true;
            }

        }
        return false;
    }

    // 获取仓库最大容量
    public static int GetStorageMaxCount()
    {
        // Every building adds every storage row whose index equals its build type, so two
        // buildings of the same type are counted twice.
        int nMaxCount = 0;

        foreach (BuildingArchive buildArchData in HomeDataSource.BuildDataList)
        {
            foreach (TroopsStorageField troopFile in Table<TroopsStorageField>.GetElemAt())
            {
                if (troopFile.mIndex == (long)buildArchData.m_uBuildType)
                {
                    nMaxCount += troopFile.mMaxCount;
                }
            }
        }

        return nMaxCount;
    }
}
