/*
 * Looks up a technology's archive in Player.Technologys and, when asked, adds a level-0 record for
 * an ID that is not there yet.
 */
using System.Collections.Generic;

public class TecInterface
{
    // 根据科技ID获取科技存档，bNewFlag = true 时没有记录会新加一个
    public static TechnologyArchive GetTechnologyArchive(int iTechID, bool bNewFlag = false)
    {
        Dictionary<int, TechnologyArchive> techDic = Player.Technologys;

        if (techDic.ContainsKey(iTechID))
        {
            return techDic[iTechID];
        }
        else
        {
            if (!bNewFlag)
            {
                return null;
            }

            // The new record starts at level 0 and is added to the shared dictionary before it is
            // returned.
            TechnologyArchive pTech = new TechnologyArchive();
            pTech.muTechnologyId = (uint)iTechID;
            pTech.muTechnologyLevel = 0;

            techDic.Add(iTechID, pTech);

            return pTech;
        }
    }
    
}
