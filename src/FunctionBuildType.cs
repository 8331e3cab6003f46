/// <summary>
/// Building kinds (BulidField.mType) whose model shows the working effect in BuildObjEffect. No
/// table or code names their numbers, so they are numbered in the order the callers list them.
/// </summary>
public enum FunctionBuildType
{
    Building_ABILITY,       //聚魂阁
    Building_DRESSUP,       //珍宝阁
    Building_GOLD,          //金矿
    Building_SOLDIER,
    Building_HIGHLADDER,
    BUILDING_TOP,
    Building_LADDER,
    BUILDING_RUNE,
    Building_COLLECT,
}
