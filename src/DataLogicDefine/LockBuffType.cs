using UnityEngine;

namespace DataLogicDefine
{
    /// <summary>
    /// Lua和C#脚本中定义保持一致,相关逻辑处理Lua中实现
    /// </summary>
    public enum LockBuffType 
    {
        /// <summary>
        /// Must match the same value on the Lua side, where the related logic lives.
        /// </summary>
        eLOCK_SNIPE = 1,   //锁定狙击枪，对应BuffCommon ID
    }
}
