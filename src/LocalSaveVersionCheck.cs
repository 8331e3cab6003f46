/*
 * Compares a version number fixed in code with the int stored under "LocalSaveVersion" in
 * PlayerPrefs and runs upgrade steps when the stored one is lower; a higher stored value does
 * nothing. Only LateVersionCheck writes the new number, so PreVersionCheck must run first to still
 * see the old one.
 */
using UnityEngine;

public class LocalSaveVersionCheck
{
    public LocalSaveVersionCheck() { }

    // 预设值保存版本校验
    public static void PreVersionCheck()
    {
       // 游戏主版本保存值 ，每次此本地保存有大的修改（涉及代码，资源的太大变化），此值+1
        uint uiGameMainVersion = 10001;

        // A missing key reads as 0, so a first run counts as older than 10001 and takes the
        // upgrade path.
        uint uiCurrentVersion = (uint)PlayerPrefs.GetInt("LocalSaveVersion", 0);
 
        // 现有版本旧于代码版本，对旧的本地数据做遍历检索与更新
        if (uiGameMainVersion > uiCurrentVersion)
        {
          PreUpdateOldData();
        }
        // 现有版本高于代码版本
        else if (uiGameMainVersion < uiCurrentVersion)
        {
          
        }
    }

    public static void LateVersionCheck() // 后置版本检测，在游戏加载后的迭代升级
    {
        // 游戏主版本保存值 ，每次此本地保存有大的修改（涉及代码，资源的太大变化），此值+1
        uint uiGameMainVersion = 10001;

        uint uiCurrentVersion = (uint)PlayerPrefs.GetInt("LocalSaveVersion", 0);


        // 现有版本旧于代码版本，对旧的本地数据做遍历检索与更新
        if (uiGameMainVersion > uiCurrentVersion)
        {

            LateUpdateOldData();
            // 更新写入新版本号
            PlayerPrefs.SetInt("LocalSaveVersion", (int)uiGameMainVersion);
        }
        // 现有版本高于代码版本
        else if (uiGameMainVersion < uiCurrentVersion)
        { }
    }

    private static void PreUpdateOldData()
    {
       
    }

    private static void LateUpdateOldData()
    {
        // 将pushsetting添加用户id
        PlayerPrefs.SetString("JPushSetting" + Player.PlayerBase.muGUID.ToString(), SettingMgr.GetJPushDefaultString());
    }
}
