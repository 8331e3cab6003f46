/*
 * Game state for role creation. Load runs LoadCallback at once if the curtain is already showing,
 * and otherwise after ShowCurtain calls back, so loading always happens behind the curtain.
 * LoadCallback registers this as the current state and spawns a CreateRoleLoader, which fills the
 * static scene and UI fields. UnLoad destroys the UI root and scene and clears those references.
 * The static Role is written by RoleSexUI and read by RandNameButton.
 */
using UnityEngine;

public class CreateRoleGameState : GameState
{
    public enum RoleType : int
    {
        None = 0,
        Man,
        Woman,
    }

    // 当前角色性别
    public static RoleType Role = RoleType.None;

    // 当前所在平台
    public static byte Platform = 0;
    public static byte[] UID = null;
    
    /// <summary>
    /// Static so the loader and the UI scripts can reach them; CreateRoleLoader sets them and
    /// UnLoad clears the UI root and the scene.
    /// </summary>
    public static GameObject CreateRoleUI = null;
    public static GameObject RoleSexUI = null;
    public static GameObject RoleNameUI = null;
    public static GameObject CreateRoleScene = null;
    
    private string mName = "CreateRole";
    
    public override string GetName()
    {
        return this.mName;
    }

    public override void Load()
    {
        if (Curtain.IsShow == true)
        {
            LoadCallback();
        }
        else
        {
            Curtain.ShowCurtain(new Curtain.CurtainCallBack(LoadCallback));
        }
    }

    public override void UnLoad()
    {
        if (CreateRoleUI != null)
        {
            GameObject.DestroyObject(CreateRoleUI);
            CreateRoleUI = null;
        }

        if (CreateRoleScene != null)
        {
            GameObject.DestroyObject(CreateRoleScene);
            CreateRoleScene = null;
        }

    }
    private void LoadCallback()
    {
        GameState.SetState(this);

        // The loader's Start coroutine does all the loading and then destroys this carrier object
        // itself.
        GameObject go = new GameObject("CreateRoleLoader");
        go.AddComponent<CreateRoleLoader>();        
    }
}
