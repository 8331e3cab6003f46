using UnityEngine;


namespace Logic
{
    /// <summary>
    /// 家园请求GC返回给CG的返回结果
    /// </summary>
    public enum HomeRetType
    {
        /// <summary>
        /// -1 keeps the error code apart from every result below, which all start at 10.
        /// </summary>
        GC_ERROR = -1,              //用于测试 错误返回的数字 因为以上的值都顺序增加到断点进入的比较方便

        /// <summary>
        /// Success and failure share pairs of adjacent numbers, but which member comes first is not
        /// consistent: move has failure 20 before success 21.
        /// </summary>
        GC_BuildSuccess = 10,             //建造成功 GC_CREATEBUILD_SUCCEED
        GC_BuildFail = 11,                //建造失败 GC_CREATEBUILD_FAIL

        GC_SpeedSuccess = 12,             //加速成功 GC_SPEEDBUILD_SUCCEED
        GC_SpeedFail = 13,                //加速失败 GC_SPEEDBUILD_FAIL

        GC_DestroySuccess = 14,           //拆除成功 GC_DESTROYBUILD_SUCCEED
        GC_DestroyFail = 15,              //拆除失败 GC_DESTROYBUILD_FAIL

        GC_LevelUpSuccess = 16,           //升级成功 GC_LEVELUPBUILD_SUCCEED
        GC_LevelUpFail = 17,              //升级失败 GC_LEVELUPBUILD_FAIL

        GC_BuildFinish = 18,              //建造完成 GC_BUILDFINISH
        GC_LevelUpFinish = 19,            //升级完成 GC_LEVELUPFINISH

        /// <summary>
        /// Reversed order: failure is the even value here, unlike the pairs above.
        /// </summary>
        GC_MoveFail = 20,                //移动失败 GC_MOVEBUILD_FAIL
        GC_MoveSuccess = 21,               //移动成功 GC_MOVEBUILD_SUCCEED

        GC_RetBuild = 22,                 //返回建造 GC_RETURNBUILDING
        GC_NotBuild = 23,                //没返回到建造 GC_NOT_RETURNBUILDING

        GC_AddQueueCountSuc = 24,          //建造队列扩充 GC_ADDBUILDQUE_SUC
        GC_AddQueueCountFail = 25,         //建造队列扩充失败 GC_ADDBUILDQUE_FAIL

        GC_BuildFinishFail = 26,          //建造完成 GC_BUILDFINISH_FAIL
        GC_LevelUpFinishFail = 27,        //升级完成 GC_LEVELUPFINISH_FAIL

        /// <summary>
        /// Values jump from 27 to 60; 62 and 65 are unused.
        /// </summary>
        GC_CancelLevelUpSuc = 60,          //家园_取消升级成功
        GC_CancelLevelUpFail = 61,         //家园_取消升级失败

        GC_ClickEventSucc = 63,    //GC_CLICKEVENT_SUCC // 家园_事件成功
        GC_ClickEventFail = 64,    //GC_CLICKEVENT_FAIL  // 家园_事件失败
        
        GC_DismissTroopsSucc = 66,
        
        #region //工会飞船/舰队(暂时归到这里，到时候修改到那些不相关(和普通舰帐号无关)消息的模块里去)
        /// <summary>
        /// This block starts at 100, apart from the home results.
        /// </summary>
        GC_ClickFlyBuildSucc = 100,//工会飞船点击成功
        GC_ClickFlyBuildFail = 101,//工会飞船点击失败

        GC_ClickTreasureChesSucc = 102,//联盟宝箱点击成功
        GC_ClickTreasureChesFail = 103,//联盟宝箱点击失败
        
        #endregion

        HOME_START_RET = 104,
        HOME_SELL_RET,
        HOME_QUICKUP_RET,
        HOME_MERGE_RET,
        HOME_LOCK_RET,
        HOME_RESFINISH_RET,
        HOME_REPLACEMENU_RET,
        HOME_HANDLETIP_RET,
        HOME_QUICKFINISH_AFFIRM_RET,
        HOME_DATA,
        HOME_UP_RET,
        HOME_MOVE_MAP,
        HOME_MOVE_POS,
        HOME_UPDATE_POS,
        HOME_COMPOSEBUILDGROUP_RET,
        HOME_EXPANDAREA,
        HOME_OPTIMIZE_TIP,
        HOME_QUICKFINISH_RET,
    }
}
