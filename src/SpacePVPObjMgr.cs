/*
 * Keeps one scene object for each space PvP player, following SpacePVPMgr events. Handlers are
 * registered in Awake and removed in OnDestroy. Create-all walks PlayerDataDic, create looks up
 * the deploy ID carried by the event, and delete destroys the object. Each new object is placed at
 * its deploy position from the map table, loads the ship bundle from LeadShipField, is registered
 * with SpaceFlight and is stored in mObjDic.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpacePVPObjMgr : MonoBehaviour
{
    public GameObject MonsterPrefab;
    public GameObject MonsterRoot;

    /// <summary>
    /// Maps each deploy ID to its spawned object; creating an ID again replaces the old object.
    /// </summary>
    public Dictionary<uint, GameObject> mObjDic = new Dictionary<uint, GameObject>();

	void Awake () 
    {
        RegisterEvents();
	}

    void OnDestroy()
    {
        UnRegisterEvents();
    }

    private void RegisterEvents()
    {
        EventMgr.RegisterEvent(EventEnum.OnSpacePvp_CreateAllPlayer, OnCreateAllPlayer);
        EventMgr.RegisterEvent(EventEnum.OnSpacePvp_Create, OnCreatePlayer);
        EventMgr.RegisterEvent(EventEnum.OnSpacePvp_Del, OnDelPlayer);
    }

    private void UnRegisterEvents()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnSpacePvp_CreateAllPlayer, OnCreateAllPlayer);
        EventMgr.UnRegisterEvent(EventEnum.OnSpacePvp_Create, OnCreatePlayer);
        EventMgr.UnRegisterEvent(EventEnum.OnSpacePvp_Del, OnDelPlayer);
    }


    private void OnCreateAllPlayer(EventArgEx arg)
    {
        SpacePVPDic dic = SpacePVPMgr.Instance.PlayerDataDic;
        foreach (KeyValuePair<uint, SpacePVPSimpleData> kvp in dic)
        {
            // Deploy keys 0 and UInt32.MaxValue are never spawned.
            if (kvp.Key == System.UInt32.MaxValue)
            {
                continue;
            }
            if (kvp.Key == 0) 
            {
                continue;
            }
            CreateNewPlayer(kvp.Key,kvp.Value);
        }
    }
    private void OnCreatePlayer(EventArgEx arg)
    {
        if (arg != null && arg.GetCount() > 0)
        {
            // The first event argument is the deploy ID.
            uint nDeployID = arg.Get<uint>(0);

            SpacePVPSimpleData data = SpacePVPMgr.Instance.GetSimplePlayerByDeployID(nDeployID);
            if(data!=null){
                CreateNewPlayer(nDeployID, data);
            }
        }
    }
    private void OnDelPlayer(EventArgEx arg)
    {
        if (arg != null && arg.GetCount() > 0)
        {
            uint nDeployID = arg.Get<uint>(0);
            DelPlayerObj(nDeployID);
        }       
    }
    private void CreateNewPlayer(uint nDeployID,SpacePVPSimpleData nPlayerInfo)
    {

        //初始化模型
        uint nBodyID = nPlayerInfo.m_MainShipTabID;

        MapDeployField mapdeployField = Table<MapDeployField>.GetField(nDeployID);
        
        // The position is set again after reparenting, so the deploy position becomes local to
        // MonsterRoot.
        GameObject obj = Object.Instantiate(MonsterPrefab, mapdeployField.pos, Quaternion.Euler(0,0,0)) as GameObject;
        MonsterAI ai = obj.GetComponent<MonsterAI>();
        
        LeadShipField data = Table<LeadShipField>.GetField(nBodyID);
        ai.bundleDir = data.BundleDir;
        
        ai.SetEnemyMainShipTabID((int)nBodyID);
        ai.deployID = (int)nDeployID;
        obj.name = "Deploy_SpacePlayer_" + nDeployID;
        obj.transform.parent = MonsterRoot.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        obj.transform.localPosition = mapdeployField.pos;

        SpaceFlight.RegisterDeploy(nDeployID, obj);
        if (!mObjDic.ContainsKey(nDeployID))
        {
            mObjDic.Add(nDeployID, obj);
        }
        else
        {
            SpaceFlight.UnRegisterDeploy(nDeployID);
            Destroy(mObjDic[nDeployID]);
            mObjDic[nDeployID] = obj;
        }
        obj.SetActive(true);
        // Notifies listeners that this deploy's label can be refreshed.
        EventMgr.FireEvent(EventEnum.OnSpacePvpUpdateLabel, nDeployID);
    }
    private void DelPlayerObj(uint uDeployID)
    {
        // Unknown deploy IDs are ignored.
        if (mObjDic.ContainsKey(uDeployID))
        {
            SpaceFlight.UnRegisterDeploy(uDeployID);
            Destroy(mObjDic[uDeployID]);
            mObjDic.Remove(uDeployID);
        }
    }

}
