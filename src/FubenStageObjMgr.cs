/*
 * Keeps one monster model in the stage scene in step with the instance's live monster pool. Awake
 * subscribes to the create and delete events, Start spawns the first live pool entry, and
 * OnDestroy unsubscribes the same handlers. Each model is cloned from templateMonsterObj under the
 * template's parent and stored in mMonsterDic by its deploy ID. Deleting the tracked monster
 * destroys its object and spawns the next live one through InitMonster.
 */
using System.Collections.Generic;
using UnityEngine;

public class FubenStageObjMgr : MonoBehaviour
{
    public GameObject templateMonsterObj;
    /// <summary>
    /// Keyed by the pool row's miDeployID cast to ushort; Dictionary.Add throws if the same deploy
    /// ID is spawned twice.
    /// </summary>
    private Dictionary<ushort, GameObject> mMonsterDic = new Dictionary<ushort, GameObject>();

    void Awake()
    {
        EventMgr.RegisterEvent(EventEnum.OnCreateFubenMonster, OnCreateMonster);
        EventMgr.RegisterEvent(EventEnum.OnDelFubenMonster, OnDelMonster);
    }

    void Start()
    {
        InitMonster();
    }

    void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnCreateFubenMonster, OnCreateMonster);
        EventMgr.UnRegisterEvent(EventEnum.OnDelFubenMonster, OnDelMonster);
    }

    private void OnCreateMonster(EventArgEx arg)
    {
        if (arg == null)
        {
            return;
        }

        // When a model already exists, the event only turns boss scaling off on the existing
        // models and creates nothing.
        if (mMonsterDic.Count > 0)
        {
            foreach (KeyValuePair<ushort, GameObject> i in mMonsterDic)
            {
                i.Value.GetComponent<SpaceObj>().ToggleInitParam(SpaceObj.ModelInitParamType.eUseBossScaleFactor,false);
            }
            return;
        }

        // The first event argument is a monster pool index, and the model is always created with
        // boss scaling on.
        ushort arg1 = arg.Get<ushort>(0);

        CreateMonsterByMonsterPoolIdx(arg1, true);
    }

    private void OnDelMonster(EventArgEx arg)
    {
        if (arg == null)
        {
            return;
        }

        ushort mID = arg.Get<ushort>(0);
        // An ID equal to the first live pool entry's deploy ID is ignored, so that entry's model
        // is kept.
        if( mID == GetNextMosnterDeployID())
        {
            return;
        }

        if (mMonsterDic.ContainsKey(mID))
        {
            Destroy(mMonsterDic[mID]);
            mMonsterDic.Remove(mID);

            // Spawns a replacement from the remaining live pool after the old model is removed.
            InitMonster();
        }

        
    }

    private void CreateMonsterByMonsterPoolIdx(ushort luPoolIdx, bool lbBoss)
    {
        MonsterPoolField tab = Table<MonsterPoolField>.GetField(luPoolIdx);

        // NGUITools.AddChild instantiates the template as a sibling of it, under the template's
        // parent.
        GameObject obj = NGUITools.AddChild(templateMonsterObj.transform.parent.gameObject, templateMonsterObj);
        MonsterAI ai = obj.GetComponent<MonsterAI>();
        ai.bundleDir = tab.mstrPrefab;
        ai.deployID = tab.miDeployID;
        ai.ToggleInitParam(SpaceObj.ModelInitParamType.eUseBossScaleFactor, lbBoss);

        bool isInSealOrTrial = FubenMgr.IsBattleInSealOrTrail();
        ai.ToggleInitParam(SpaceObj.ModelInitParamType.eUseSealAndTrialMaterials,isInSealOrTrial);
        

        MapDeployField mdefef = Table<MapDeployField>.GetField(tab.miDeployID);
        obj.transform.localPosition = mdefef.pos;
        SphereCollider col = (obj.collider as SphereCollider);
        if (col != null)
        {
            col.radius = mdefef.Radius;
        }


        obj.SetActive(true);

        mMonsterDic.Add((ushort)tab.miDeployID, obj);
    }
    private void InitMonster()
    {
        // 只创建第一个未死亡的Boss
        foreach (ushort i in FubenMgr.GetLiveMonsterPool())
        {
            // Boss scaling is on only when exactly one monster is still alive, and the break
            // limits this to the first live entry.
            CreateMonsterByMonsterPoolIdx(i, FubenMgr.GetLiveMonsterCount() == 1);
            break;
        }
    }

    private ushort GetNextMosnterDeployID()
    {
        foreach (ushort i in FubenMgr.GetLiveMonsterPool())
        {
            return (ushort)Table<MonsterPoolField>.GetField(i).miDeployID;
        }
        // Returns 0 when the live pool is empty.
        return 0;
    }


}
