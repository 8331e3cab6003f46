/*
 * Spawns and removes the monster and reward-box objects of a challenge map when events fire, for
 * the endless run as well as other modes that fire the same events. Create handlers pick a shape
 * by argument count: some clone the monster or box template under its parent and place it from a
 * MapDeployField row, others reactivate a pre-placed object from monsterObjs or boxObjs by index.
 * The latest clone is held in mobjCurMonster or mobjCurBox, and the delete handlers hide that
 * clone first, falling back to the array slot. Each handled create or delete also hands the deploy
 * ID, or -1, to the manager of the active mode.
 */
using UnityEngine;

//深坑，跟 Pvpwudun中的函数同时注册监听，然后进入无尽战斗后，也会进这个函数。
public class EndlessObjMgr : MonoBehaviour
{
    /// <summary>
    /// Pre-placed objects addressed by the index carried in events; their MonsterAI keeps its own
    /// deployID.
    /// </summary>
    public GameObject[] monsterObjs;
    public GameObject[] boxObjs;

    public GameObject objMonsterTemplate;
    public GameObject objBoxTemplate;

    /// <summary>
    /// Last clone made from a template; cleared on delete, so one clone per kind is tracked at a
    /// time.
    /// </summary>
    GameObject mobjCurMonster;
    GameObject mobjCurBox;

    public void Awake()
    {
        // Registered in Awake and removed in OnDestroy with freshly built delegates for the same
        // methods.
        EventMgr.RegisterEvent(EventEnum.OnEndlessMarchMonster_Create, new EventMgr.Fun(OnCreateMonster));
        EventMgr.RegisterEvent(EventEnum.OnEndlessMarchMonster_Del, new EventMgr.Fun(OnDelMonster));

        EventMgr.RegisterEvent(EventEnum.OnEndlessMarchBox_Create, new EventMgr.Fun(OnCreateBox));
        EventMgr.RegisterEvent(EventEnum.OnEndlessMarchBox_Del, new EventMgr.Fun(OnDelBox));
    }
    public void OnDestroy()
    {
        EventMgr.UnRegisterEvent(EventEnum.OnEndlessMarchMonster_Create, new EventMgr.Fun(OnCreateMonster));
        EventMgr.UnRegisterEvent(EventEnum.OnEndlessMarchMonster_Del,new EventMgr.Fun(OnDelMonster));

        EventMgr.UnRegisterEvent(EventEnum.OnEndlessMarchBox_Create,new EventMgr.Fun(OnCreateBox));
        EventMgr.UnRegisterEvent(EventEnum.OnEndlessMarchBox_Del,new EventMgr.Fun(OnDelBox));
    }

    void OnCreateMonster(EventArgEx arg)
    {
        if (null != arg)
        {
            // Four arguments with "AllianceFuben" first: index 1 is a MonsterPoolField ID
            // supplying prefab and deploy ID; any other string does nothing.
            if(arg.GetCount()==4)
            {
                string strid = arg.Get<string>(0);

                if (strid == "AllianceFuben")
                {
                    int deployid = arg.Get<int>(1);
                    MonsterPoolField tabField = Table<MonsterPoolField>.GetField(deployid);

                    //创建对象
                    GameObject ptr = NGUITools.AddChild(objMonsterTemplate.transform.parent.gameObject, objMonsterTemplate);
                    mobjCurMonster = ptr;
                    MonsterAI ai = ptr.GetComponent<MonsterAI>();
                    ai.bundleDir = tabField.mstrPrefab;
                    ai.deployID = tabField.miDeployID;
                    MapDeployField tabElement = Table<MapDeployField>.GetField(tabField.miDeployID);
                    ptr.transform.localPosition = tabElement.pos;
                    // The radius is only applied when the collider is a SphereCollider.
                    SphereCollider col = ptr.collider as SphereCollider;
                    if (null != col)
                    {
                        col.radius = (float)tabElement.Radius;
                    }

                    ptr.SetActive(true);

                    AllianceFubenMgr.Instance().SetNextDeploy(tabField.miDeployID);
                }
            }
            else if(arg.GetCount()==3)
            {
                // Three arguments: index 0 is a LeadShipField ID and index 2 the deploy ID that
                // places the clone and sizes its collider.
                int deployid = arg.Get<int>(2);
                uint eTab = arg.Get<uint>(0);

                //创建对象
                GameObject ptr = NGUITools.AddChild(objMonsterTemplate.transform.parent.gameObject, objMonsterTemplate);
                mobjCurMonster = ptr;
                MonsterAI ai = ptr.GetComponent<MonsterAI>();
                LeadShipField tabField = Table<LeadShipField>.GetField(eTab);
                ai.bundleDir = tabField.BundleDir;
                ai.SetEnemyMainShipTabID((int)eTab);
                ai.deployID = deployid;
                MapDeployField tabElement = Table<MapDeployField>.GetField(deployid);
                ptr.transform.localPosition = tabElement.pos;
                SphereCollider col = ptr.collider as SphereCollider;
                if (null != col)
                {
                    col.radius = (float)tabElement.Radius;
                }
                ptr.SetActive(true);
                // Outside PvP defence the endless manager gets the deploy ID; the alliance mode is
                // not checked here.
                if(PvpFubenMgr.Instance().IsInPvpFubenDefend())
                {
                    PvpFubenMgr.Instance().SetNextDeploy(deployid);
                }
                else
                {
                    EndlessMarchMgr.Instance().SetNextDeploy(deployid);
                }
            }
            else
            {
                // Any other count, such as EndlessMarchMgr's two arguments (ship table ID, index),
                // reuses monsterObjs[index], which must be within the array.
                uint eTab = arg.Get<uint>(0);
                uint guid = arg.Get<uint>(1);

                GameObject ptr = monsterObjs[guid];
                MonsterAI ai = ptr.GetComponent<MonsterAI>();
                LeadShipField tabField = Table<LeadShipField>.GetField(eTab);
                ai.bundleDir = tabField.BundleDir;

                //更新怪物的 主船配置表id
                ai.SetEnemyMainShipTabID((int)eTab);
                ptr.SetActive(true);

                if(PvpFubenMgr.Instance().IsInPvpFubenDefend())
                {
                    PvpFubenMgr.Instance().SetNextDeploy(ai.deployID);
                }
                else
                {
                    EndlessMarchMgr.Instance().SetNextDeploy(ai.deployID);
                }
            }
        }
    }
    void OnDelMonster(EventArgEx arg)
    {
        if (null != arg)
        {
            uint guid = arg.Get<uint>(0);

            // A tracked clone takes precedence and the index is used only without one; the object
            // is deactivated, not destroyed.
            GameObject pOwner = mobjCurMonster;
            mobjCurMonster = null;
            if (pOwner == null)
                pOwner = monsterObjs[guid];
            
            MonsterAI ai = pOwner.GetComponent<MonsterAI>();
            ai.Hide();
            pOwner.SetActive(false);

            ai.enabled = false;
        
            bool bPvpwudun = PvpFubenMgr.Instance().IsInPvpFubenDefend();
            bool bAllianceFuben =AllianceFubenMgr.Instance().IsInAllianceFuben();
            // Alliance mode is checked before PvP defence, so it wins when both report true.
            if(bAllianceFuben)
            {
                AllianceFubenMgr.Instance().SetNextDeploy(-1);
            }
            else if (bPvpwudun)
            {
                PvpFubenMgr.Instance().SetNextDeploy(-1);
            }
            else
            {
              EndlessMarchMgr.Instance().SetNextDeploy(-1);
            }
        }
    }

    void OnCreateBox(EventArgEx arg)
    {
        if (null != arg)
        {
            if(arg.GetCount()==3)
            {
                // Three arguments: index 1 is the model path and index 2 the deploy ID for a new
                // clone; index 0 is not read.
                string resPath = arg.Get<string>(1);
                int deployid = arg.Get<int>(2);
                //创建对象
                GameObject ptr = NGUITools.AddChild(objBoxTemplate.transform.parent.gameObject, objBoxTemplate);
                mobjCurBox = ptr;
                MonsterAI ai = ptr.GetComponent<MonsterAI>();
                ai.bundleDir =resPath;
                ai.deployID = deployid;
                MapDeployField tabElement = Table<MapDeployField>.GetField(deployid);
                ptr.transform.localPosition = tabElement.pos;
                SphereCollider col = ptr.collider as SphereCollider;
                if (null != col)
                {
                    col.radius = (float)tabElement.Radius;
                }
                ptr.SetActive(true);
                bool bPvpwudun = PvpFubenMgr.Instance().IsInPvpFubenDefend();
                bool bAlliance = AllianceFubenMgr.Instance().IsInAllianceFuben();
                if(bAlliance)
                {
                    AllianceFubenMgr.Instance().SetNextDeploy(deployid);
                }
                else if (bPvpwudun)
                {
                    PvpFubenMgr.Instance().SetNextDeploy(deployid);
                }
                else
                {
                    EndlessMarchMgr.Instance().SetNextDeploy(deployid);
                }
            }
            else
            {
                // Otherwise, as with EndlessMarchMgr's (index, model path), boxObjs[index] is
                // reactivated with the new model and its existing deployID.
                uint eTab = arg.Get<uint>(0);
                string resPath = arg.Get<string>(1);

                GameObject ptr = boxObjs[eTab];
                MonsterAI ai = ptr.GetComponent<MonsterAI>();
                ai.bundleDir = resPath;
                ptr.SetActive(true);

                if(PvpFubenMgr.Instance().IsInPvpFubenDefend())
                {
                    PvpFubenMgr.Instance().SetNextDeploy(ai.deployID);
                }
                else
                {
                    EndlessMarchMgr.Instance().SetNextDeploy(ai.deployID);
                }
            }
        }
    }
    void OnDelBox(EventArgEx arg)
    {
        if (null != arg)
        {
            uint eTab = arg.Get<uint>(0);

            // Same order as monster removal: tracked clone first, else boxObjs[index], hidden and
            // deactivated.
            GameObject pOwner = mobjCurBox;
            mobjCurBox = null;
            if (pOwner == null)
                pOwner = boxObjs[eTab];
            
            MonsterAI ai = pOwner.GetComponent<MonsterAI>();
            ai.Hide();
            pOwner.SetActive(false);

            ai.enabled = false;

            bool bPvpwudun = PvpFubenMgr.Instance().IsInPvpFubenDefend();
            bool bAllianceFuben = AllianceFubenMgr.Instance().IsInAllianceFuben();
            if (bAllianceFuben)
            {
                AllianceFubenMgr.Instance().SetNextDeploy(-1);
            }
           else if (bPvpwudun)
            {
                PvpFubenMgr.Instance().SetNextDeploy(-1);
            }
            else
            {
              EndlessMarchMgr.Instance().SetNextDeploy(-1);
            }
        }
    }
}
