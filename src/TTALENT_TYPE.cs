/// <summary>
/// Size of the talent grid; its cells are the TalentArchive slots (80).
/// </summary>
public enum TTALENT_TYPE
{
    TALENT_COL = 4,
    TALENT_ROW = 20,
}
