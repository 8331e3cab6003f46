/// <summary>
/// Carries one property value with its max and ceiling, plus an add-type byte that starts at 255
/// and returns to 255 on Clear.
/// </summary>
public class AlliancePropMsgData
{
    public	uint	m_uProp;
    public	uint	m_uPropMax;
    public	uint	m_uPropCeil;
    public	byte	m_uAddType	= 255;

    public AlliancePropMsgData()
    {

    }

    public	void	Clear()
    {
        m_uProp			= 0;
        m_uPropMax		= 0;
        m_uPropCeil		= 0;
        m_uAddType		= 255;
    }

    /// <summary>
    /// Read pops fields in the order Write pushes them, and both must keep it.
    /// </summary>
    public	void	Read( Session s )
    {
        s.PopRecvBuffer(out m_uProp);
        s.PopRecvBuffer(out m_uPropMax);
        s.PopRecvBuffer(out m_uPropCeil);
        s.PopRecvBuffer(out m_uAddType);
    }

    public	void	Write( Session s )
    {
        s.PushSendBuffer( m_uProp );
        s.PushSendBuffer( m_uPropMax );
        s.PushSendBuffer( m_uPropCeil );
        s.PushSendBuffer( m_uAddType );
    }
}
