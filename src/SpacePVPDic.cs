/*
 * Names a dictionary of SpacePVPSimpleData keyed by uint IDs.
 */
using System.Collections.Generic;

public class SpacePVPDic : Dictionary<uint, SpacePVPSimpleData>
{
}
