/*
 * Manages two kinds of settings. Client settings (background sound, effect sound, low quality) are
 * bits of one int saved to PlayerPrefs under "SettingToggles", and their setters apply each change
 * to every SoundCtrlScript in the scene or to QualitySettings. Server push toggles are one-length
 * slots in the player parameter MD_PUSH_TOGGLE: setting one only marks them dirty, and
 * SendPushToggles later sends the whole field. The class also syncs the Home/Navigate state to the
 * server, keeps per-player push tag strings in PlayerPrefs and holds an in-memory set of PlayFlag
 * marks. Before Init runs, every client setting reads as off.
 */
using System.Collections.Generic;
using static Player;

public class SettingMgr
{    

    /// <summary>
    /// Each value is the slot offset added to MD_PUSH_TOGGLE's start, so 1 and 4 are unused and the
    /// values must stay distinct.
    /// </summary>
    public enum SvrToggleType
    {
        eBuildLvUp = 0,
        
        eTroopsFinish = 2,
        eShipFinish = 3,

        eTechLvUpFinish = 5,
        eEnergyReady = 6,
        eHangEnd = 7,
        eDayEnergy = 8,
    }

    /// <summary>
    /// 界面点击类型。后面插入类型值。别改类型。 通用，埋点
    /// </summary>
    public enum PlayFlag
    {
        Play_None,
        Play_CMD_Refresh,
        Play_Eye_Lock,
        Play_Eye_UnLock,
        Play_Eye_Reset,
        Play_Recruit,
        Play_SellEquip,
        Play_BlackMark_Refresh,
        Play_BlackMark_buy,
        Play_EndlessShop_Refresh,
        Play_EndlessShop_Buy,
        Play_CmdShop_Refresh,
        Play_CmdShop_Buy,
        Play_Buy_Res,
        Play_Lottery,
        Play_Talent_Reset,
        Play_FuBen_Reset,
        Play_EndLess_Reset,
        Play_ArenaCount_Buy,
        Play_Transmit,
        Play_DelMail,
        Play_MagicAdd,
        Play_ArenaBuy,
        Play_DelFriend,
        Play_AllianceGroupMail,
        PLay_HangEnd,
        PLay_HangRestart,
        PLay_EquipSkillCopy,
        PLay_EquipSkillFresh,
        Play_PvpWorldShop,
        PLay_EquipSkillChange,
        PLay_AllianceKickPlayer,
        Play_WorldCupResetShop,
        Play_TopLevelExchange,
        Play_TroopStrengthen
    }


    public static void Init()
    {
        // With no saved key, defaults are written: both sounds on, low quality off. Setting the
        // sound bits saves the mask as 3. The quality call changes nothing because that bit is
        // already 0.
        if(!ReadClientData())
        {
            {
                SetClientToggle(ClientToggleType.eBgSound, true);
                SetClientToggle(ClientToggleType.eEffSound, true);
                SetClientToggle(ClientToggleType.eQuality, false);
            }
        }
        // Applies the loaded values to sound sources already in the scene. Sources created later
        // read them in their own Start.
        UnityEngine.Object[] list = UnityEngine.Object.FindSceneObjectsOfType(typeof(SoundCtrlScript));
        for (int i = 0; i < list.Length; i++)
        {
            SoundCtrlScript script = (SoundCtrlScript)list[i];
            script.SetBgSoundMute(!IsPlayBackGroudSound);
            script.SetEffectSoundMute(!IsPlayEffectSound);
        }
        UnityEngine.QualitySettings.SetQualityLevel(IsLowQuality ? 0 : 1);

        // Must run only once, because the dictionary uses Add and a second Init throws on the
        // duplicate keys.
        RegisterSvrToggle();
    }

    public static void RegisterSvrToggle()
    {
        RegisterSvrToggle(STRDIC_TYPE.eBuildLvUp,        SvrToggleType.eBuildLvUp);
        RegisterSvrToggle(STRDIC_TYPE.eTroopsFinish,    SvrToggleType.eTroopsFinish);
        RegisterSvrToggle(STRDIC_TYPE.eShipFinish,        SvrToggleType.eShipFinish);
        RegisterSvrToggle(STRDIC_TYPE.eTechLvUpFinish,    SvrToggleType.eTechLvUpFinish);
        RegisterSvrToggle(STRDIC_TYPE.JPushWords_Hang,    SvrToggleType.eHangEnd);
        RegisterSvrToggle(STRDIC_TYPE.JPushDayEnergy,   SvrToggleType.eDayEnergy);
    }

    /// <summary>
    /// Returns the live dictionary, not a copy. It maps a text id to its toggle offset.
    /// </summary>
    public static Dictionary<int, int> GetRegisterSvrToggle()
    {
        return mSvrToggleDic;
    }

    public static void SetGameState(GameState state)
    {
        // Only these two state names are forwarded. Any other state leaves the stored value and
        // the server untouched.
        if (state.GetName() == "Home" || state.GetName() == "Navigate")
        {
            SetGameState(state.GetName());
        }
    }
    public static void SetGameState(string state)
    {
        // Skips both the write and the message when the stored state already matches.
        if (GetGameInitState() == state)
        {
           return; 
        }

        MDInfo mdInfo = GameMD.MD_CUR_STATE;
        bool changed = false;
        if (state == "Home")
        {
            PlayerBase.SetPlayerParam(mdInfo.mIndex, mdInfo.mStart, mdInfo.mLen, 1);
            changed = true;
        }
        else if (state == "Navigate")
        {
            PlayerBase.SetPlayerParam(mdInfo.mIndex, mdInfo.mStart, mdInfo.mLen, 0);
            changed = true;
        }
        // Any other name leaves changed false, so nothing is sent.
        if (changed)
        {
            Message req = new CGUpdateSate();
            (req as CGUpdateSate).State = (byte)PlayerBase.GetPlayerParam(mdInfo.mIndex, mdInfo.mStart, mdInfo.mLen);
            Player.SendMessage(req);
        }
    }
    public static string GetGameInitState()
    {
        MDInfo mdInfo = GameMD.MD_CUR_STATE;
        int mdValue = PlayerBase.GetPlayerParam(mdInfo.mIndex, mdInfo.mStart, mdInfo.mLen);
        // Only 1 means Home. Every other value, including 0 before any write, reads as Navigate.
        if (mdValue == 1)
        {
            return "Home";
        }
        return "Navigate";
    }

    
    public static bool IsPlayBackGroudSound
    {
        get { return GetClientToggle(ClientToggleType.eBgSound); }
        set
        {
            // The scene is scanned only when the stored bit actually changed.
            if (SetClientToggle(ClientToggleType.eBgSound, value))
            {
                UnityEngine.Object[] list = UnityEngine.Object.FindSceneObjectsOfType(typeof(SoundCtrlScript));
                for (int i = 0; i < list.Length; i++)
                {
                    SoundCtrlScript script = (SoundCtrlScript)list[i];
                    script.SetBgSoundMute(!value);
                }
            }
        }
    }

    public static bool IsPlayEffectSound
    {
        get { return GetClientToggle(ClientToggleType.eEffSound); }
        set
        {
            if (SetClientToggle(ClientToggleType.eEffSound, value))
            {
                UnityEngine.Object[] list = UnityEngine.Object.FindSceneObjectsOfType(typeof(SoundCtrlScript));
                for (int i = 0; i < list.Length; i++)
                {
                    SoundCtrlScript script = (SoundCtrlScript)list[i];
                    script.SetEffectSoundMute(!value);
                }
            }
        }
    }

    public static bool IsLowQuality
    {
        get { return GetClientToggle(ClientToggleType.eQuality); }
        set
        {
            if (SetClientToggle(ClientToggleType.eQuality, value))
            {
                // Uses level 0 for low quality and 1 otherwise, matching Init.
                UnityEngine.QualitySettings.SetQualityLevel(value ? 0 : 1);
            }
        }
    }

    public static void SendPushToggles()
    {
        // Sends at most once per batch of changes. The flag set by SetSvrToggle is cleared after
        // sending.
        if (miNeedUpdateSvrToggles)
        {
            MDInfo mdInfo = GameMD.MD_PUSH_TOGGLE;
            int miSvrSetting = PlayerBase.GetPlayerParam(mdInfo.mIndex, mdInfo.mStart, mdInfo.mLen);
            Message req = new CGPushToggles();
            (req as CGPushToggles).Toggles = (ushort)miSvrSetting;
            Player.SendMessage(req);
            miNeedUpdateSvrToggles = false;
            PlatformUtil.TrackEventWithLabel("PushSet", "Count");
        }
    }

    public static void SetSvrToggle(SvrToggleType eType, bool abToggle)
    {
        // An unchanged value returns early, so the dirty flag is not set without need.
        if (GetSvrToggle(eType) == abToggle)
            return;

        int offset = (int)eType;
        uint miNewValue = (uint)(abToggle ? (1) : (0));
        MDInfo mdInfo = GameMD.MD_PUSH_TOGGLE;
        // Writes a one-length slot at start plus offset. For example, eShipFinish writes the slot
        // three past the start.
        PlayerBase.SetPlayerParam(mdInfo.mIndex, mdInfo.mStart + offset, 1, miNewValue);

        miNeedUpdateSvrToggles = true;
    }

    public static bool GetSvrToggle(SvrToggleType eType)
    {
        MDInfo mdInfo = GameMD.MD_PUSH_TOGGLE;
        int offset = (int)eType;
        int miSvrSetting = PlayerBase.GetPlayerParam(mdInfo.mIndex, mdInfo.mStart + offset, 1);

        // Any value above zero reads as on.
        if (miSvrSetting > 0)
            return true;
        
        return false;
    }

    // 拼凑一个字符串 w世界ID,f2,f3
    public static string GetJPushTagString()
    {
        // Falls back to the default string when this player has no saved entry.
        string GetString = UnityEngine.PlayerPrefs.GetString("JPushSetting" + PlayerBase.muGUID.ToString(), GetJPushDefaultString());
        return GetString;
    }
    // 拼凑默认 字符串 w世界ID,f2,f3
    public static string GetJPushDefaultString()
    {
        // With world id 5 this builds "w5,f2,f3", so tags 2 and 3 are both on by default.
        string DefaultString = "w" + PlayerBase.muWorldId;
        for (int i = 2; i < 4; i++)
        {
            DefaultString += ",f" + i;
        }
        return DefaultString;
    }
    //判断某一ID推送是否开启
    public static bool IsPushOpen(JPushTagType pushModuleID)
    {
        string IsString = UnityEngine.PlayerPrefs.GetString("JPushSetting" + PlayerBase.muGUID.ToString(), GetJPushDefaultString());
        string IsPushID = "f" + (int)pushModuleID;
        // This is a substring test, so it matches "f2" anywhere in the saved string.
        return IsString.Contains(IsPushID);
    }

    //设置推送状态
    public static void SetPushState(JPushTagType pushID, bool bOpen)
    {
        // Rebuilds the string from scratch instead of editing the saved one, so the world prefix
        // always uses the current world id.
        string GetString = UnityEngine.PlayerPrefs.GetString("JPushSetting" + PlayerBase.muGUID.ToString(), GetJPushDefaultString());
        string SettingID = "w" + PlayerBase.muWorldId;
        // Only tags 2 and 3 are ever written. For the chosen tag, bOpen decides; the other tag
        // keeps its saved state. For example, saved "w5,f2,f3" with tag 3 and false gives "w5,f2".
        for (int i = 2; i < 4; i++)
        {
            string IsPushID = "f" + i;
            if (i == (int)pushID)
            {
                if (bOpen)
                {
                    SettingID = SettingID + "," + IsPushID;
                }
            }
            else                                        //不为当前选中项
            {
                if (GetString.Contains(IsPushID))       //存在标签中
                {
                    SettingID = SettingID + "," + IsPushID;
                }
            }
        }
        //保存本地离线数据
        UnityEngine.PlayerPrefs.SetString("JPushSetting" + PlayerBase.muGUID.ToString(), SettingID);
        // The same string goes to PlayerPrefs and to the platform as tags, with the player's GUID
        // as the alias.
        PlatformUtil.SetAliasAndTags(PlayerBase.muGUID.ToString(), SettingID);
    }


    static private void RegisterSvrToggle(STRDIC_TYPE aDesId, SvrToggleType aSvrToggleType)
    {
        mSvrToggleDic.Add(((int)aDesId), ((int)aSvrToggleType));
    }

    private static void SaveClientData()
    {
        UnityEngine.PlayerPrefs.SetInt("SettingToggles", miClientSettingToggles);
    }

    private static bool ReadClientData()
    {
        // Reset first, so a missing key leaves every client toggle off until Init writes the
        // defaults.
        miClientSettingToggles = 0;
        if (!UnityEngine.PlayerPrefs.HasKey("SettingToggles"))
            return false;

        miClientSettingToggles = UnityEngine.PlayerPrefs.GetInt("SettingToggles");
        return true;
    }

    private static bool SetClientToggle(ClientToggleType eType, bool abToggle)
    {
        if (GetClientToggle(eType) == abToggle)
            return false;
        int newValue = 0;
        int pos = (int)eType;
        if (abToggle)
            newValue = 1;
        // Builds the new bit, clears the old bit at pos, then merges the two. For example, with
        // the mask at 3, setting eQuality (pos 2) to true gives newValue 4, a cleared mask of 3
        // and a result of 7. Setting eBgSound to false after that gives ~1 & 7 = 6.
        newValue <<= pos;

        int mask = 1;
        mask <<= pos;
        mask = ~mask;
        mask = mask & miClientSettingToggles;

        miClientSettingToggles = mask | newValue;
        SaveClientData();
        return true;
    }

    private static bool GetClientToggle(ClientToggleType eType)
    {
        int pos = (int)eType;
        int isToggle = (miClientSettingToggles >> pos) & 1;
        return isToggle == 0 ? false : true;
    }
    /// <summary>
    /// 记录点击标志
    /// </summary>
    public static void SetPlayFlagDic(PlayFlag type)
    {
        // Works as a set: the stored value is always 1, repeats are ignored, and nothing outlives
        // the current run.
        if (!mPlayFlagToggleDic.ContainsKey(type))
            mPlayFlagToggleDic.Add(type, 1);
    }
    public static bool GetPalyFlagDic(PlayFlag type)
    {
        if (mPlayFlagToggleDic.ContainsKey(type))
            return true;
        else
            return false;
    }
    public static void RemovePlayFlagDic(PlayFlag type)
    {
        if (mPlayFlagToggleDic.ContainsKey(type))
            mPlayFlagToggleDic.Remove(type);
    }
    public static void ClearPlayFlagDic()
    {
        mPlayFlagToggleDic.Clear();
    }

    /// <summary>
    /// Each value is a bit position in miClientSettingToggles, so reordering them would misread
    /// saved settings.
    /// </summary>
    private enum ClientToggleType
    {
        eBgSound,
        eEffSound,
        eQuality,
    }

    static int miClientSettingToggles = 0;

    /// <summary>
    /// Set by SetSvrToggle and cleared by SendPushToggles.
    /// </summary>
    static bool miNeedUpdateSvrToggles = false;
    static Dictionary<int, int> mSvrToggleDic = new Dictionary<int, int>();

    //播放标志
    static Dictionary<PlayFlag, int> mPlayFlagToggleDic = new Dictionary<PlayFlag, int>();
}
