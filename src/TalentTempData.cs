/*
 * One saved talent layout: its slot archive and free points.
 */
#region Struct
public class TalentTempData
{
    public uint mTalentPoint;
    public TalentArchive mArchive = new TalentArchive();
}
#endregion
