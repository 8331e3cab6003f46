/// <summary>
/// Twelve vitality activity kinds, numbered implicitly from eType_EnterGame at 0 through
/// eType_TowerFuben at 11.
/// </summary>
public enum VITALITY_TYPE
{
    eType_EnterGame,
    eType_ProduceTroop,
    eType_ProduceMoney,
    eType_ProduceOre,
    eType_UseSpeed,
	eType_StoryFuben,
	eType_Arena,
	eType_Capture,
	eType_Plunder,
	eType_VisiteFriend,
	eType_WorldBoss,
	eType_TowerFuben,
	
}
