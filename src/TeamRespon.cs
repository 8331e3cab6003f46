/// <summary>
/// Only two roles; main ship is value 0.
/// </summary>
public enum TeamRespon
{
	TEAMRS_MAINSHIP,	//母舰
	TEAMRS_TROOPS,		//非母舰部队
}
