/*
 * Singleton that keeps the current lead. ProcessLead stores the lead even when it fails. Clear
 * runs the lead's own Clear before dropping it.
 */
using UnityEngine;
public class LeadLogic : Singleton<LeadLogic>
{
    public enum eLeadType
    {
        eNull,
        eGoTarget,
        eOpenUI
    }

    private LeadInfo mLead;

    public bool ProcessLead(LeadInfo aLead)
    {
        this.mLead = aLead;
        return this.mLead != null && this.mLead.ProcessLead();
    }

    public void Clear()
    {
        if (this.mLead == null)
        {
            return;
        }
        this.mLead.Clear();
        this.mLead = null;
    }
}
