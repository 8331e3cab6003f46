/*
 * Keeps one map marker per space PvP player, keyed by deploy ID in mObjDic. Event handlers are
 * registered in Awake and removed in OnDestroy, so they stay active even while the object is
 * disabled. Start builds markers for every player already known to SpacePVPMgr. Later create and
 * delete events add, replace or remove single markers.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavigateMap_SpacePvpMgr : MonoBehaviour {
    public GameObject MonsterPrefab;    //怪物预设体
    public GameObject MonsterRoot;   //设置怪物的根节点，这样生成怪物物体才会有父亲节点
    /// <summary>
    /// Owns the marker objects: entries are destroyed when they are replaced or removed.
    /// </summary>
    public Dictionary<uint, GameObject> mObjDic = new Dictionary<uint, GameObject>();

    void Awake()
    {
        RegisterEvents();
    }

    void OnDestroy()
    {
        UnRegisterEvents();
    }

    void Start()
    {
        OnCreateAllPlayer(null);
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
        SpacePVPDic PlayerDataDic = SpacePVPMgr.Instance.PlayerDataDic;
        foreach (KeyValuePair<uint, SpacePVPSimpleData> current in PlayerDataDic)
        {
            // Keys 0 and uint.MaxValue are skipped and get no marker.
            if (current.Key == uint.MaxValue || current.Key == 0)
            {
                continue;
            }

            CreateNewPlayer(current.Key, current.Value);
        }              
    }

    private void OnCreatePlayer(EventArgEx arg)
    {
        // The event's first argument is the deploy ID. Events without arguments, or IDs with no
        // player data, are ignored.
        if (arg != null && arg.GetCount() > 0)
        {
            uint deployID = arg.Get<uint>(0);       //获得怪物ID
            SpacePVPSimpleData playerInfo = SpacePVPMgr.Instance.GetSimplePlayerByDeployID(deployID);
            
            if (playerInfo != null)
            {
                CreateNewPlayer(deployID, playerInfo);
            }
        }
    }

    private void OnDelPlayer(EventArgEx arg)
    {
        if (arg != null && arg.GetCount() > 0)
        {
            uint deployID = arg.Get<uint>(0);       //获得怪物ID
            DelPlayerObj(deployID);
        }
    }


    /// <summary>
    /// Instantiates the marker under MonsterRoot and names it with the deploy ID. It is placed at
    /// the deploy table's X and Z divided by 4, at Z -10, so PosX 800 and PosZ 400 give (200, 100,
    /// -10).
    /// </summary>
    private void CreateNewPlayer(uint nDeployID, SpacePVPSimpleData nPlayerInfo)
    {
        //加载字段数据并获得位置信息
        MapDeployField mDeployData = Table<MapDeployField>.GetField(nDeployID);
        //生成怪物
        GameObject newPlayer = NGUITools.AddChild(MonsterRoot, MonsterPrefab);
        NavigateDeploy mMonsterScript = newPlayer.GetComponent<NavigateDeploy>();
        mMonsterScript.deployID = (int)nDeployID;
        // 怪物命名为 "Deploy_SpacePlayer_地标ID"
        newPlayer.name = "Deploy_SpacePlayer_" + nDeployID;
        //设置位置
        newPlayer.transform.localScale = Vector3.one;
        newPlayer.transform.localRotation = Quaternion.Euler(Vector3.zero);
        Vector3 nmapUIPos = new Vector3(mDeployData.PosX / 4f, mDeployData.PosZ / 4f, -10f);
        newPlayer.transform.localPosition = nmapUIPos;

        // A repeated deploy ID, such as from a full rebuild after single creates, destroys the old
        // marker and keeps the new one.
        if (!mObjDic.ContainsKey(nDeployID))
        {
            mObjDic.Add(nDeployID, newPlayer);
        }
        else
        {
            GameObject.Destroy(mObjDic[nDeployID]);
            mObjDic[nDeployID] = newPlayer;
        }

        newPlayer.SetActive(true);
    }

    /// <summary>
    /// 删除玩家表现
    /// </summary>
    /// <param name="uDeployID">地标id</param>
    private void DelPlayerObj(uint uDeployID)
    {
        // Unknown IDs are ignored.
        if (mObjDic.ContainsKey(uDeployID))
        {
            GameObject.Destroy(mObjDic[uDeployID]);
            mObjDic.Remove(uDeployID);
        }
    }
}
