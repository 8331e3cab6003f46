/*
 * Pools buff instances. MallocObjCache hands back the most recently freed instance, or else
 * creates a new one while fewer than MAX_OBJ_COUNT (32 << 4 = 512) have been created. Past that
 * limit it returns null. FreeObjCache puts instances back for reuse.
 */
using System.Collections.Generic;

public class BG_BuffCache 
{
    public BG_BuffCache()
    {
        m_CurBuffCount = 0;
        m_pFreeInstance.Clear();
    }
    
    /// <summary>
    /// Resets the free instances but keeps them pooled, and zeroes the creation count, so 512 more
    /// may be created afterwards.
    /// </summary>
    public void Clean()
    {
        //清理空闲列表中的实例
        for( int i = 0; i < m_pFreeInstance.Count; i++ )
        {
            m_pFreeInstance[i].Clean();
        }
        
        //重置计数器
        m_CurBuffCount = 0;
    }
    
    public BG_BuffInstance MallocObjCache()
    {
        //先尝试从空闲列表中分配
        if( m_pFreeInstance.Count > 0 )
        {
            BG_BuffInstance pInstance = m_pFreeInstance[ m_pFreeInstance.Count - 1 ];
            m_pFreeInstance.Remove( pInstance );
            return pInstance;
        }
        
        //真实分配
        if( m_CurBuffCount < MAX_OBJ_COUNT )
        {
            BG_BuffInstance pInstance = new BG_BuffInstance();
            m_CurBuffCount++;
            return pInstance;
        }
        
        //无法分配
        return null;
    }
    
    public void FreeObjCache(BG_BuffInstance pEle)
    {
        //加入空闲列表
        m_pFreeInstance.Add( pEle );
    }

    public const int MAX_OBJ_COUNT = (32<<4);

    private int m_CurBuffCount;
    private List<BG_BuffInstance> m_pFreeInstance = new List<BG_BuffInstance>();

}
