/*
 * Holds one lazily built game-logic module that owns a single battle manager. GetInstance builds
 * the instance on its first call and runs InitModule at once, so every caller gets a module whose
 * battle manager's Init has already been called. BG_LogicModulManager is the abstract base that
 * requires InitModule.
 */
using UnityEngine;

internal class BG_GameLogicModuleManager : BG_LogicModulManager
{
    public static BG_GameLogicModuleManager m_Instance = null;

    private BG_BattleManager m_pBattleManager;

    public BG_GameLogicModuleManager()
    {
        this.m_pBattleManager = new BG_BattleManager();
    }

    public override bool InitModule()
    {
        bool result = this.m_pBattleManager.Init();
        return result;
    }

    public BG_BattleManager GetBattleManager()
    {
        return this.m_pBattleManager;
    }

    public static BG_GameLogicModuleManager GetInstance()
    {
        if (BG_GameLogicModuleManager.m_Instance == null)
        {
            BG_GameLogicModuleManager.m_Instance = new BG_GameLogicModuleManager();
            BG_GameLogicModuleManager.m_Instance.InitModule();
        }
        return BG_GameLogicModuleManager.m_Instance;
    }
}
internal abstract class BG_LogicModulManager
{
    protected BG_LogicModulManager()
    {
    }

    public abstract bool InitModule();
}
