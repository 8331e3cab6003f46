/*
 * Three prop kinds with implicit values 0, 1 and 2.
 */
namespace Logic
{
	public enum ExpPropTypeEnum
	{
		eProp_1,
		eProp_2,
		eProp_3,
	}
}
