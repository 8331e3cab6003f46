/// <summary>
/// バトルの新システム用の戦闘結果返却用バッファ
/// ここを介して必要なデータをサーバーとクライアント間でやり取りする
/// </summary>
public class BG_BattleEventCache
{
    //---------------------------------------------------------------------------------
    // <<< ファンクション >>>
    //---------------------------------------------------------------------------------
    public BG_BattleEventCache ()
    {
        // 必要なぶんあらかじめインスタンスを作る
        for ( int i = 0; i < 16; ++i ) 
        {
            // Sixteen prepare events are allocated, and 10000 each of release, fire, effect and
            // area-effect events. The lists never grow after this constructor, so those counts are
            // hard limits per battle.
            m_pPreEvent[i] = new BG_PrepareEvent ();
            Validatable.Assert ( m_pPreEvent[i] != null );
        }
        for ( int i = 0; i < 10000; ++i ) 
        {
            m_pReleaseEvent.Add ( new BG_SkillReleaseEvent () );
            Validatable.Assert ( m_pReleaseEvent[i] != null );
        }
        for ( int i = 0; i < 10000; ++i ) 
        {
            m_pFireEvent.Add ( new BG_SkillFireEvent () );
            Validatable.Assert ( m_pFireEvent[i] != null );
        }
        for ( int i = 0; i < 10000; ++i ) 
        {
            m_pEffectEvent.Add ( new BG_SkillEffectEvent () );
            Validatable.Assert ( m_pEffectEvent[i] != null );        
        }
        for ( int i = 0; i < 10000; ++i ) 
        {
            m_pAreaEffectEvent.Add ( new BG_SkillAreaEffectEvent () );
            Validatable.Assert ( m_pAreaEffectEvent[i] != null );
        }
        
        // バトル結果のクリア
        Clean ();
    }
    // バトル結果のクリア
    public void Clean ()
    {
        // Only the prefix handed out since the last Clean is reset, which keeps Clean cheap.
        // During construction every index is still zero, so only the end event is actually
        // cleaned.
        for ( int i = 0; i < m_PreEventIndex; ++i )
            m_pPreEvent[i].Clean ();
        for ( int i = 0; i < m_ReleaseEventIndex; ++i )
            m_pReleaseEvent[i].Clean ();
        for ( int i = 0; i < m_FireEventIndex; ++i )
            m_pFireEvent[i].Clean ();
        for ( int i = 0; i < m_EffectEventIndex; ++i )
            m_pEffectEvent[i].Clean ();
        for ( int i = 0; i < m_AreaEffectEventIndex; ++i )
            m_pAreaEffectEvent[i].Clean ();
        // There is a single end event, shared for the whole battle; Clean resets it every time.
        m_pEventEnd.Clean ();
        
        // クリア
        m_PreEventIndex = 0;
        // Resetting the indexes makes the next getters hand out the same objects again from slot
        // 0, so events from the finished battle must not be held past this point.
        m_ReleaseEventIndex = 0;
        m_EffectEventIndex = 0;
        m_FireEventIndex = 0;
        m_AreaEffectEventIndex = 0;
    }
    
    //-----------------------------------------------------------------------------
    // リリース用
    //-----------------------------------------------------------------------------
    public BG_PrepareEvent GetNextPreEventCache ()
    {
        // The prepare pool is fixed at 16 and returns null once exhausted; callers must handle
        // null.
        if ( m_PreEventIndex >= 16 )
            return null;
        return m_pPreEvent[m_PreEventIndex++];
    }
    public BG_SkillReleaseEvent GetNextReleaseEventCache () 
    {
        if ( m_ReleaseEventIndex >= m_pReleaseEvent.Count )
            return null;
        // Post-increment hands out the current slot and then advances. For example, index 0
        // returns element 0 and leaves the index at 1.
        BG_SkillReleaseEvent result = m_pReleaseEvent[m_ReleaseEventIndex++];
        return result;
    }
    public BG_SkillFireEvent GetNextFireEventCache ()
    {
        if ( m_FireEventIndex >= m_pFireEvent.Count )
            return null;
        BG_SkillFireEvent result = m_pFireEvent[m_FireEventIndex++];
        return result;
    }
    public BG_SkillEffectEvent GetNextEffectEventCache () 
    {
        if ( m_EffectEventIndex >= m_pEffectEvent.Count )
            return null;
        BG_SkillEffectEvent result = m_pEffectEvent[m_EffectEventIndex++];
        return result;
    }
    public BG_SkillAreaEffectEvent GetNextAreaEffectEvent ()
    {
        if ( m_AreaEffectEventIndex >= m_pAreaEffectEvent.Count )
            return null;
        BG_SkillAreaEffectEvent result = m_pAreaEffectEvent[m_AreaEffectEventIndex++];
        return result;
    }
    /// <summary>
    /// Returns the same instance on every call and does not count against any pool.
    /// </summary>
    public BG_BattleEndEvent GetEndEventCache ()
    {
        return m_pEventEnd;
    }



    //-----------------------------------------------------------------------------
    // メンバ変数
    //-----------------------------------------------------------------------------
    // 現在何個目のイベントを格納しているか
    private int m_PreEventIndex;
    /// <summary>
    /// Each index counts events handed out since Clean and stays between 0 and its pool size; Clean
    /// relies on this to know how many to reset.
    /// </summary>
    private int m_ReleaseEventIndex;
    private int m_EffectEventIndex;
    private int m_AreaEffectEventIndex;
    private int m_FireEventIndex;
    
    // キャッシュ
    private BG_PrepareEvent[]  m_pPreEvent = new BG_PrepareEvent[16];                          // 準備キャンセルイベント
    private System.Collections.Generic.List<BG_SkillReleaseEvent> m_pReleaseEvent = new System.Collections.Generic.List<BG_SkillReleaseEvent>();       // スキル発動イベント
    private System.Collections.Generic.List<BG_SkillEffectEvent> m_pEffectEvent = new System.Collections.Generic.List<BG_SkillEffectEvent>();        // エフェクト、ダメージ等のイベント
    private System.Collections.Generic.List<BG_SkillFireEvent>   m_pFireEvent = new System.Collections.Generic.List<BG_SkillFireEvent>();

    private System.Collections.Generic.List<BG_SkillAreaEffectEvent> m_pAreaEffectEvent = new System.Collections.Generic.List<BG_SkillAreaEffectEvent>();
    private BG_BattleEndEvent    m_pEventEnd = new BG_BattleEndEvent();                                 // 戦闘終了イベント
    
}
