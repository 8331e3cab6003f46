using UnityEngine;
using System.Collections.Generic;

/// <summary>
///天赋类，客户端相关业务
/// </summary>
/// 
public class TalentOperator
{
    //公共天赋表
    public static List<TalentTempData> mTalentTempDataList = null;
    /// <summary>
    /// Only drops the cached table list; the archives and the point count keep their values.
    /// </summary>
    public static void Clear()
    {
        mTalentTempDataList = null; 
    }
    //真实天赋数据
    static TalentArchive mTalentOpData = new TalentArchive();
    //当前数据
    static TalentArchive mTalentOpDataTemp = new TalentArchive();
    /// <summary>
    /// Reads return the player's own archive object; assigning copies the given archive's contents
    /// into it rather than replacing the reference.
    /// </summary>
    public static TalentArchive TalentData{
        get{
            return Player.PlayerBase.mTalentArchive;
        }
        set{
            value.CopyTo(Player.PlayerBase.mTalentArchive);
        }
    }
    /// <summary>
    /// Assigning copies into the working archive and also into the snapshot, so the snapshot
    /// records the state at the start of each edit session.
    /// </summary>
    public static TalentArchive OpTalentData{
        get{
            return mTalentOpData;
        }
        set{
            value.CopyTo(mTalentOpData);
            OpTalentDataTemp = value;
        }
    }
    /// <summary>
    /// Snapshot that CheckAddSkill compares against; it changes only when OpTalentData or this
    /// property is assigned.
    /// </summary>
    public static TalentArchive OpTalentDataTemp{
        get{
            return mTalentOpDataTemp;
        }
        set{
            value.CopyTo(mTalentOpDataTemp);
        }
    }

    /// <summary>
    /// Unspent points for the talent screen, held apart from the player's stored count until
    /// TempTalentToPlayer writes it back.
    /// </summary>
    static uint mTalentPoint = (uint)0;
    public static uint CurTalentPoint{
        get{
            return mTalentPoint;
        }
        set{
            mTalentPoint = value;
        }
    }
    /// <summary>
    /// For every table row flagged as an initial talent, stores its max-level ID in the next free
    /// slot of the player's archive. The ID is the base ID plus max level minus one, so base 1201
    /// with max 5 gives 1205. The free slot is searched in TalentData itself.
    /// </summary>
    public static void GMTalent()
    {

        // Rows not flagged as initial talents are skipped; flagged rows are written with no check
        // for a talent already held or for a full archive.
        foreach(TalentField tf in Table<TalentField>.GetElemAt())
        {
            if (tf.mIsInitSkill != 1)
            {
                continue;
            }
            int skillID = tf.mSkillID + tf.mMaxLevel - 1;
            int Index = FindFreedIndex(TalentData);
            TalentData.SetSkillID(Index, (ushort)skillID);
        }
    }
    /// <summary>
    /// 开始天赋界面，需要把玩家的天赋复制到操作用的天赋，防止出错
    /// </summary>
    public static void PlayerTalentToTemp(){
        // The OpTalentData setter fills both the working copy and the snapshot from the player's
        // archive.
        OpTalentData = TalentData;
        CurTalentPoint = Player.PlayerBase.mTalentPoint;
    }
    /// <summary>
    /// 天赋界面点保存，天赋生效，达到继续生效并修改玩家数据
    /// </summary>
    public static void TempTalentToPlayer(){
        // Copies the working archive into the player's archive; the snapshot is left as it was.
        TalentData = OpTalentData;
        Player.PlayerBase.mTalentPoint = CurTalentPoint;
    }
    /// <summary>
    /// 天赋升级
    /// </summary>
    /// <param name="uSkillID"></param>
    /// <param name="uNextID"></param>
    public static bool TalentLvUp(ushort uSkillID,ushort uNextID)
    {
        // The point count is unsigned, so this test passes only when it is exactly zero.
        if(CurTalentPoint <= 0){
            //天赋点不足
            return false;
        }
        //天赋下一阶段数据
        TalentField tfNext = Table<TalentField>.GetField(uNextID);
        // uNextID is the level to reach; its table row decides between learning a new talent and
        // raising one already held.
        if(tfNext == null){
            //天赋参数错误
            return false;
        }
        // Initial-talent branch: the talent must be unheld, its prerequisite (-1 means none) must
        // be held, the player level must reach the active level, and a free slot must exist. Only
        // then is the slot filled and a point spent.
        if(tfNext.mIsInitSkill == 1){
            //如果是初始天赋
            int haveIndex = CheckHaveSkill(uNextID);
            if (haveIndex >= 0)
            {
                //如果已经进行，返回
                return false;
            }
            //尚未学习，检查前置天赋
            if (tfNext.mNeedSkillID != -1)
            {
                //需要前置天赋
                haveIndex = CheckHaveSkill(tfNext.mNeedSkillID);
                if (haveIndex < 0)
                {
                    return false;
                }
            }
            //检查等级
            if(Player.PlayerBase.muLevel < tfNext.mActiveLevel)
            {
                // The level check is the only failure here that shows a message to the player.
                CommonTip.PushMsg(Table<StrDicField>.GetField((int)STRDIC_TYPE.TalentPreNeedPoint).mStrContent);
                return false;
            }
            //寻找空闲
            haveIndex = FindFreedIndex(OpTalentData);
            // Free slots are searched in the working archive, so talents learned earlier in the
            // same session already take up slots.
            if (haveIndex < 0)
            {
                return false;
            }
            //假数据
            OpTalentData.SetSkillID(haveIndex,uNextID);
            // A point is spent only after every check has passed, so a failed call changes
            // nothing.
            CurTalentPoint -= 1;
            
        }else{
            //找到现在的技能，确保当前是已经学习的
            int haveIndex = CheckHaveSkill(uSkillID);
            // Upgrade branch: the current ID must be held, and the new level replaces it in the
            // same slot, so each talent line keeps a single slot.
            if (haveIndex < 0)
            {
                return false;
            }
            TalentField tfCur = Table<TalentField>.GetField(uSkillID);
            // A negative next ID in the table wraps to a large value in this ushort cast and then
            // fails the equality check below.
            ushort nextID = (ushort)(tfCur.mNextSkillID);
            if(nextID <= 0){
                //无下个天赋
                return false;
            }
            // The caller's target must match the table's next level, so levels cannot be skipped.
            if(uNextID != nextID){
                //下一条天赋是不等的
                return false;
            }
            //找到对应的索引，找到可用位置,假数据
            OpTalentData.SetSkillID(haveIndex, nextID);
            CurTalentPoint -= 1;
        }
        return true;
    }
    /// <summary>
    /// 查看天赋是否已经存在
    /// </summary>
    /// <param name="nSkillID"></param>
    /// <returns></returns>
    public static int CheckHaveSkill(int nSkillID)
    {
        // Scans all 80 slots of the working archive and matches the exact ID (line and level),
        // returning the first slot that holds it or -1.
        for (int i = 0; i < 80; ++i)
        {
            if (nSkillID == OpTalentData.mSkillID[i])
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// 返回使用的天赋点数
    /// </summary>
    /// <returns></returns>
    public static int GetUseTalentPoint(){
        int UsePoint = 0;
        // Each held ID adds its level to the total; for example IDs 1203 and 1501 add up to 3 + 1
        // = 4 points.
        for (int i = 0; i < 80; ++i)
        {
            if(OpTalentData.mSkillID[i] > 0){
                UsePoint = UsePoint + OpTalentData.mSkillID[i]%100;
            }
        }
        return UsePoint;
    }

    /// <summary>
    /// Same sum as above, taken from any archive, and returned as an unsigned value.
    /// </summary>
    public static uint GetUseTalentPoint(TalentArchive tData)
    {
        uint UsePoint = 0;
        for (int i = 0; i < 80; ++i)
        {
            if (tData.mSkillID[i] > 0)
            {
                UsePoint += (uint)(tData.mSkillID[i] % 100);
            }
        }
        return UsePoint;

    }

    /// <summary>
    /// 找链表中空余的节点
    /// </summary>
    /// <returns></returns>
    private static int FindFreedIndex(TalentArchive rData)
    {
        // A slot counts as free when its ID is zero or below; the first such slot is returned, or
        // -1 when all 80 are taken.
        for (int i = 0; i < 80; ++i)
        {
            if (rData.mSkillID[i] <= 0)
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// 重置天赋
    /// </summary>
    public static bool ResetTalent()
    {
        // Clears the player's own archive, not the working copy; the working copy is refreshed
        // from it at the end.
        for (int i = 0; i < 80; ++i)
        {
            TalentData.mSkillID[i] = 0;
        }
        //还原天赋点数
        uint OpenLevel = GameConfigField.GetValue(GameConfigKeys.TalentOpenLevel);
        uint AddPerLevel = GameConfigField.GetValue(GameConfigKeys.LvupAddTamentPoint);
        uint PlayerLevel = Player.PlayerBase.muLevel;
        // Points are given back for every level from the opening level up; for example level 30,
        // opening level 10 and 2 per level give (30 - 10 + 1) * 2 = 42.
        Player.PlayerBase.mTalentPoint = (uint)(PlayerLevel - OpenLevel + 1) * AddPerLevel;
        //更新到操作数据
        PlayerTalentToTemp();
        return true;
    }
    /// <summary>
    /// 天赋等级降低
    /// </summary>
    /// <param name="nTalentID"></param>
    public static bool TalentLvDown(int nTalentID)
    {

        // A missing table row is logged and rejected before anything is changed.
        if (!Table<TalentField>.IsHaveField(nTalentID))
        {
            Debug.LogError("Talent Lv Down error TalentID: " + nTalentID);
            return false;
        }
        TalentField tf = Table<TalentField>.GetField(nTalentID);
        if(tf == null){
            return false;
        }
        // Only the exact ID held in the working archive can be lowered; the slot then gets the
        // table's previous ID and one point is refunded.
        int haveIndex = CheckHaveSkill(nTalentID);
        if (haveIndex < 0)
        {
            return false;
        }
        
        //修改本地数据
        OpTalentData.SetSkillID(haveIndex, (ushort)(tf.mLastSkillID));
        CurTalentPoint += 1;
        return true;
    }

    /// <summary>
    /// 返回该组天赋点总和
    /// </summary>
    /// <param name="nGroup"></param>
    /// <returns></returns>
    public static int GetCurPointFromGroup(int nGroup)
    {
        // Adds up the levels of held talents in groups up to and including nGroup; for example
        // held IDs 1203 (group 1) and 1502 (group 2) give 3 for group 1 and 5 for group 2.
        TalentField tf = null;
        int nPoint = 0;
        for (int i = 0; i < 80; ++i)
        {
            int talentID = OpTalentData.mSkillID[i];
            if (talentID <= 0)
            {
                continue;
            }
            tf = Table<TalentField>.GetField(talentID);
            if (tf.mGroup <= nGroup)
            {
                nPoint += (talentID%100);
            }
        }
        return nPoint;
    }
    /// <summary>
    /// 取出最大的组ID
    /// </summary>
    /// <returns></returns>
    public static int GetMaxGroupID()
    {
        // Highest group among held talents, or 0 when no slot is filled.
        TalentField tf = null;
        int nGroupID = 0;
        for (int i = 0; i < 80; ++i)
        {
            int talentID = OpTalentData.mSkillID[i];
            if (talentID <= 0)
            {
                continue;
            }
            tf = Table<TalentField>.GetField(talentID);
            if (tf.mGroup > nGroupID)
            {
                nGroupID = tf.mGroup;
            }
        }
        return nGroupID;
    }

    /// <summary>
    /// Each held talent's skill names a buff ID in its first effect parameter. Only buffs whose
    /// logic is the command-refix type count, and an effect adds its value when its ship type
    /// equals uType or is 0.
    /// </summary>
    public static int GetRefixCommand(TalentArchive Talent, int uType)
    {
        BG_BattleManager bm = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(bm != null);
        BG_SkillLogicManager skillMgr = bm.GetSkillLogicManager();
        Validatable.Assert(skillMgr != null);

        SpellField skill = null;
        BuffField buff = null;
        BG_BuffLogic buffLogic = null;
        int curCommand = 0;
        for (int i = 0; i < 80; ++i)
        {
            int skillID = Talent.GetSkillID(i);
            if (skillID <= 0)
            {
                continue;
            }
            skill = Table<SpellField>.GetField(skillID);
            Validatable.Assert(skill != null);
            // Any missing spell, buff or logic row fails an assert instead of being skipped.
            uint buffID = (uint)skill.m_EffectParam.GetParam(0);
            buff = Table<BuffField>.GetField(buffID);
            Validatable.Assert(buff != null);
            buffLogic = skillMgr.GetBuffLogicByID(buff.mBuffLogic);
            Validatable.Assert(buffLogic != null);

            if (buffLogic.GetLogicID() != BuffLogicType.eBUFFLGC_RFIX_COMMAND)
            {
                continue;
            }

            for (int index = 0; index < buff.mEffectCount; ++index)
            {
                int shipType = buffLogic.GetRefixShipType(buff, index);
                if (shipType == uType || shipType == 0)
                {
                    curCommand += buffLogic.GetPropValue(buff, index);
                }
            }
        }
        return curCommand;
    }
    /// <summary>
    /// 修改技能属性值
    /// </summary>
    /// <param name="nShipType">0为所有舰种，其余为具体兵种</param>
    /// <param name="nSkillID">用于判断天赋可修改技能组标志值</param>
    /// <param name="nAttrID">定义在RefixSkillType->EbuffEnum.cs中</param>
    /// <param name="AllShip">0 为全部，1 为旗舰，2为 非旗舰</param>
    /// <returns></returns>
    public static int GetSkillRefix(TalentArchive rTalent, int nShipType, int nSkillID, int nAttrID , int AllShip)
    {
        // Sums the values of timed-buff effects from the given archive that modify nAttrID for a
        // skill group of nSkillID's spell and whose ship type matches. A type of 0 on either side
        // matches all, and the result may be negative.
        BG_BattleManager bm = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(bm != null);
        BG_SkillLogicManager skillMgr = bm.GetSkillLogicManager();
        Validatable.Assert(skillMgr != null);

        SpellField skill = null;
        BuffField buff = null;
        BG_BuffLogic buffLogic = null;

        // The target spell is looked up once, and each talent effect is tested against its skill
        // groups.
        SpellField spell = Table<SpellField>.GetField(nSkillID);
        int nPercentValue = 0;
        for (int i = 0; i < 80; ++i)
        {
            int skillID = rTalent.GetSkillID(i);
            if (skillID <= 0)
            {
                continue;
            }
            skill = Table<SpellField>.GetField(skillID);
            Validatable.Assert(skill != null);
            uint buffID = (uint)skill.m_EffectParam.GetParam(0);
            buff = Table<BuffField>.GetField(buffID);
            Validatable.Assert(buff != null);
            buffLogic = skillMgr.GetBuffLogicByID(buff.mBuffLogic);
            Validatable.Assert(buffLogic != null);
            // Only buffs whose base type is the timed kind can change a skill; the property-style
            // buffs are handled by GetTalentRefixProperty instead.
            if (buffLogic.GetBaseType() != BuffBaseType.BUFF_TIME)
            {
                continue;
            }
            for (int index = 0; index < buff.mEffectCount; ++index)
            {
                int refixSkill = buffLogic.GetRefixSkillType(buff, index);
                if (!spell.HasSkillGroup(refixSkill))
                {
                    continue;
                }
                int refixAttr = buffLogic.GetPropType(buff, index);
                if(refixAttr != nAttrID)
                {
                    //不是同一属性修改天赋
                    continue;
                }
                int refixShipType = buffLogic.GetRefixShipType(buff, index);
                // Matches when the ship types are equal, or when the caller passes 0, or when the
                // talent effect is set to 0.
                if (nShipType == refixShipType || nShipType == 0 || refixShipType == 0)
                {
                    //全舰种或同舰种
                    nPercentValue += buffLogic.GetPropValue(buff, index);
                }
            }
        }
        return nPercentValue;
    }
    /// <summary>
    /// 修改技能持续时间
    /// </summary>
    /// <param name="Talent"></param>
    /// <param name="uSkillID"></param>
    /// <param name="nCD"></param>
    /// <returns></returns>
    public static int GetRefixSkillCD(TalentArchive Talent, uint uShipID, int uSkillID, int nCD)
    {
        // Starts from the base cooldown nCD, takes off a percentage and then a flat amount, with a
        // floor of 500.
        int nPerValue = nCD;
        // The ship type is the ship ID divided by 100, so ship 30512 is type 305.
        int nShipType = (int)uShipID / 100;
        int allshipType = 1;
        // Lead ships (those with a row in the lead-ship table) get 1 and every other ship gets 2.
        if (!GetIsMainShip(uShipID))//旗舰
        {
            allshipType = 2;
        }
        //增加具体兵种CD
        int nRefix = GetSkillRefix(Talent, nShipType, uSkillID, 1, allshipType);
        //最后增加全兵种CD
        int nRefix1 = GetRefixSkillCDRate(Talent, uShipID, uSkillID);
        // Example: nCD 3000, rate 10 and flat 200 give 3000 - 300 - 200 = 2500; nCD 600 with rate
        // 50 gives 300, which the floor raises to 500.
        nPerValue = nPerValue - nPerValue * nRefix1 / 100 - nRefix;
        if (nPerValue < 500)
        {
            nPerValue = 500;
        }
        return nPerValue;
    }

    /// <summary>
    /// Percentage cooldown cut from attribute 9; a negative total is raised to 0.
    /// </summary>
    public static int GetRefixSkillCDRate(TalentArchive Talent, uint uShipID, int uSkillID)
    {
        int nShipType = (int)uShipID / 100;
        int allshipType = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            allshipType = 2;
        }
        //增加具体兵种CD
        int nRefix = GetSkillRefix(Talent, nShipType, uSkillID, 9, allshipType);
        if (nRefix < 0)
        {
            nRefix = 0;
        }
        return nRefix;

    }

    /// <summary>
    /// Flat skill damage bonus from attribute 3, with negatives raised to 0; the rate, cure, shield
    /// and auto-blast methods below follow the same steps with attribute IDs 6, 4, 7, 5, 8 and 10.
    /// </summary>
    public static int GetRefixSkillDamage(TalentArchive Talent, uint uShipID, int uSkillID)
    {
        int nShipType = (int)uShipID / 100;
        int allshipType = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            allshipType = 2;
        }
        int nRefix = GetSkillRefix(Talent, nShipType, uSkillID, 3, allshipType);
        if (nRefix < 0)
        {
            nRefix = 0;
        }
        return nRefix;
    }

    public static int GetRefixSkillDamageRate(TalentArchive Talent, uint uShipID, int uSkillID)
    {
        int nShipType = (int)uShipID / 100;
        int allshipType = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            allshipType = 2;
        }
        int nRefix1 = GetSkillRefix(Talent, nShipType, uSkillID, 6, allshipType);
        if (nRefix1 < 0)
        {
            nRefix1 = 0;
        }
        return nRefix1;
    }

    public static int GetRefixSkillCure(TalentArchive Talent, uint uShipID, int uSkillID)
    {
        int nShipType = (int)uShipID / 100;
        int allshipType = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            allshipType = 2;
        }
        int nRefix = GetSkillRefix(Talent, nShipType, uSkillID, 4, allshipType);
        if (nRefix < 0)
        {
            nRefix = 0;
        }
        return nRefix;
    }

    public static int GetrefixSkillCureRate(TalentArchive Talent, uint uShipID, int uSkillID)
    {
        int nShipType = (int)uShipID / 100;
        int allshipType = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            allshipType = 2;
        }
        int nRefix = GetSkillRefix(Talent, nShipType, uSkillID, 7, allshipType);
        if (nRefix < 0)
        {
            nRefix = 0;
        }
        return nRefix;
    }

    public static int GetRefixSkillShield(TalentArchive Talent, uint uShipID, int uSkillID)
    {
        int nShipType = (int)uShipID / 100;
        int allshipType = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            allshipType = 2;
        }
        int nRefix = GetSkillRefix(Talent, nShipType, uSkillID, 5, allshipType);
        if (nRefix < 0)
        {
            nRefix = 0;
        }
        return nRefix;
    }

    public static int GetRefixSkillShieldRate(TalentArchive Talent, uint uShipID, int uSkillID)
    {
        int nShipType = (int)uShipID / 100;
        int allshipType = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            allshipType = 2;
        }
        int nRefix = GetSkillRefix(Talent, nShipType, uSkillID, 8, allshipType);
        if (nRefix < 0)
        {
            nRefix = 0;
        }
        return nRefix;
    }

    public static int GetRefixSkillAutoBlast(TalentArchive Talent, uint uShipID, int uSkillID)
    {
        int nShipType = (int)uShipID / 100;
        int allshipType = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            allshipType = 2;
        }
        int nRefix = GetSkillRefix(Talent, nShipType, uSkillID, 10, allshipType);
        if (nRefix < 0)
        {
            nRefix = 0;
        }
        return nRefix;
    }

    /// <summary>
    /// A ship counts as a lead ship when its ID has a row in the lead-ship table.
    /// </summary>
    private static bool  GetIsMainShip(uint nShipID)
    {
        return Table<LeadShipField>.IsHaveField((int)nShipID);
    }

    /// <summary>
    /// Adds up passive talent bonuses for one attribute and returns 0 for a null archive. Unlike
    /// the skill methods, it loops over the archive's full array length instead of a fixed 80
    /// slots.
    /// </summary>
    public static int GetTalentRefixProperty(TalentArchive pTalent, int uShipType, int nAttrID ,int shipType2)
    {
        if(pTalent == null)
        {
            return 0;
        }
        int nAttr = 0;
        //取技能的天赋属性增加
        BG_BattleManager bm = BG_GameLogicModuleManager.GetInstance().GetBattleManager();
        Validatable.Assert(bm != null);
        BG_SkillLogicManager skillMgr = bm.GetSkillLogicManager();
        Validatable.Assert(skillMgr != null);

        for (int i = 0; i < pTalent.mSkillID.Length; ++i)
        {
            int skillID = pTalent.GetSkillID(i);
            if (skillID <= 0)
            {
                continue;
            }
            SpellField skillField = Table<SpellField>.GetField(skillID);
            // Active skills are skipped, since they are handled by the skill refix methods.
            if (skillField.m_bPassivity == false)
            {
                //主动技能效果在延后计算
                continue;
            }
            int efID = skillField.m_EffectParam.GetParam(0);
            BuffField buffData = Table<BuffField>.GetField(efID);
            BG_BuffLogic buffLogic = skillMgr.GetBuffLogicByID(buffData.mBuffLogic);
            // Only buff logic with base type 0 counts here.
            if ((int)buffLogic.GetBaseType() != 0)
            {
                //非属性增减效果
                continue;
            }
            for (int index = 0; index < buffData.mEffectCount; ++index)
            {
                int refixShipType = buffLogic.GetRefixShipType(buffData, index);
                // An effect applies when its ship type is the ship's type, 0 for all ships, or the
                // lead/non-lead value in shipType2.
                if (refixShipType == uShipType || refixShipType == 0 || refixShipType == shipType2)
                {
                    if (buffLogic.GetPropType(buffData, index) == nAttrID)
                    {
                        //找到加成天赋
                        nAttr += buffLogic.GetPropValue(buffData, index);
                    }
                }
            }
        }
        return nAttr;
    }
    /// <summary>
    /// 取舰船基础属性及其科技增加属性
    /// </summary>
    /// <param name="uShipID"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    public static int GetShipAttack(TalentArchive Talent, uint uShipID, int nValue)
    {
        // Ship type for matching, taken as the ship ID divided by 100.
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            shipType2 = 2;
        }
        // Attribute 1 gives the flat attack bonus, and the same ID plus 100 gives the percentage
        // bonus.
        int nValue1 = 1;                  //攻击力数值
        int nValue1Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue1 += 100;                       //攻击力百分比
        int nValue2Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        // Example: base 200 with 10 percent and a flat 5 gives 200 + 20 + 5 = 225; the percentage
        // uses integer division, so it rounds toward zero.
        nValue = nValue + nValue * nValue2Count / 100 + nValue1Count;
        return nValue;
    }
    /// <summary>
    /// 取舰船基础属性及其科技增加属性
    /// </summary>
    /// <param name="uShipID"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    public static int GetShipDef(TalentArchive Talent, uint uShipID, int nValue)
    {
        // Defence follows the same steps as attack, using attribute 2 and 102.
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            shipType2 = 2;
        }
        int nValue1 = 2;                 //防御力数值
        int nValue1Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue1 += 100;                   //防御力百分比
        int nValue2Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue = nValue + nValue * nValue2Count / 100 + nValue1Count;
        return nValue;
    }
    /// <summary>
    /// 取舰船基础属性及其科技增加属性
    /// </summary>
    /// <param name="uShipID"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    public static int GetShipShield(TalentArchive Talent, uint uShipID, int nValue)
    {
        // Shield uses attribute 7 for the flat bonus and 107 for the percentage.
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            shipType2 = 2;
        }
        int nValue1 = 7;              //护盾数值
        int nValue1Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue1 += 100;                //护盾百分比
        int nValue2Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue = nValue + nValue * nValue2Count / 100 + nValue1Count;
        return nValue;
    }
    /// <summary>
    /// 取舰船基础属性及其科技增加属性
    /// </summary>
    /// <param name="uShipID"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    public static int GetShipHit(TalentArchive Talent, uint uShipID, int nValue)
    {
        // Hit uses attribute 5 and 105.
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            shipType2 = 2;
        }
        int nValue1 = 5;                 //命中数值
        int nValue1Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue1 += 100;                   //命中百分比
        int nValue2Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue = nValue + nValue * nValue2Count / 100 + nValue1Count;
        return nValue;
    }
    /// <summary>
    /// 取舰船基础属性及其科技增加属性
    /// </summary>
    /// <param name="uShipID"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    public static int GetShipMiss(TalentArchive Talent, uint uShipID, int nValue)
    {
        // Dodge uses attribute 6 and 106.
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            shipType2 = 2;
        }
        int nValue1 = 6;                //闪避数值
        int nValue1Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue1 += 100;                  //闪避百分比
        int nValue2Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue = nValue + nValue * nValue2Count / 100 + nValue1Count;
        return nValue;
    }
    /// <summary>
    /// 取舰船基础属性及其科技增加属性
    /// </summary>
    /// <param name="uShipID"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    public static int GetShipCritical(TalentArchive Talent, uint uShipID, int nValue)
    {
        // Critical uses attribute 9 and 109.
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            shipType2 = 2;
        }
        int nValue1 = 9;             //暴击数值
        int nValue1Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue1 += 100;               //暴击百分比
        int nValue2Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue = nValue + nValue * nValue2Count / 100 + nValue1Count;
        return nValue;
    }
    /// <summary>
    /// 取舰船基础属性及其科技增加属性
    /// </summary>
    /// <param name="uShipID"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    public static int GetShipCriticalDamage(TalentArchive Talent, uint uShipID, int nValue)
    {
        // Critical damage uses attribute 13 and 113.
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            shipType2 = 2;
        }
        int nValue1 = 13;          //暴击伤害的数值
        int nValue1Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue1 += 100;            //暴击伤害的百分比
        int nValue2Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue = nValue + nValue * nValue2Count / 100 + nValue1Count;
        return nValue;
    }
    /// <summary>
    /// 取舰船基础属性及其科技增加属性
    /// </summary>
    /// <param name="uShipID"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    public static int GetShipSpeed(TalentArchive Talent, uint uShipID, int nValue)
    {
        // Speed uses attribute 12 and 112.
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            shipType2 = 2;
        }

        int nValue1 = 12;               //速度数值
        int nValue1Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue1 += 100;                 //速度百分比
        int nValue2Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue = nValue + nValue * nValue2Count / 100 + nValue1Count;
        return nValue;
    }
    /// <summary>
    /// 取舰船基础属性及其科技增加属性
    /// </summary>
    /// <param name="uShipID"></param>
    /// <param name="nValue"></param>
    /// <returns></returns>
    public static int GetShipVampire(TalentArchive Talent, uint uShipID, int nValue)
    {
        // Damage absorb uses attribute 15 and 115.
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if (!GetIsMainShip(uShipID))//旗舰
        {
            shipType2 = 2;
        }
        int nValue1 = 15;      //伤害吸收数值
        int nValue1Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue1 += 100;        //伤害吸收百分比
        int nValue2Count = GetTalentRefixProperty(Talent, uTalentID, nValue1, shipType2);
        nValue = nValue + nValue * nValue2Count / 100 + nValue1Count;
        return nValue;
    }

    /// <summary>
    /// Uses the skill refix path with attribute 13, so only timed-buff talents count; negatives are
    /// raised to 0.
    /// </summary>
    public static int GetRefixBuffContinueTime(TalentArchive Talent, uint uShipID, int uSkillID)
    {
        int uTalentID = (int)uShipID / 100;
        int shipType2 = 1;
        if(!GetIsMainShip(uShipID))
        {
            shipType2 = 2;
        }
        int nAttrID = 13;
        int nRefix = GetSkillRefix(Talent, uTalentID, uSkillID, nAttrID, shipType2);
        if(nRefix < 0)
        {
            nRefix = 0;
        }
        return nRefix;
    }

    /// <summary>
    /// 检查天赋培养点是否正确
    /// </summary>
    /// <param name="nSkillID"></param>
    /// <returns></returns>
    /// 
    public static bool CheckAddSkill(int nSkillID)
    {
        // Finds the first working slot in the same talent line as nSkillID, comparing ID / 100, so
        // 1204 and 1202 match.
        int nOpIndex = -1;
        for (int i = 0; i < 80; i++)
        {
            if (mTalentOpData.GetSkillID(i) <= 0)
            {
                continue;
            }
            else
            {
                int nSub1 = nSkillID / 100;
                int nSub2 = mTalentOpData.GetSkillID(i) / 100;
                if (nSub1 == nSub2)
                {
                    nOpIndex = i;
                    break;
                }
            }
        }
        if (nOpIndex > -1)
        {
            // True only when that slot's level is above the snapshot's level at the same index, so
            // only levels added in this session can be taken back; for example a snapshot of 1202
            // and a working 1204 give true.
            if (mTalentOpData.GetSkillID(nOpIndex) > mTalentOpDataTemp.GetSkillID(nOpIndex))
            {
                return true;
            }
        }
        return false;
    }
}
