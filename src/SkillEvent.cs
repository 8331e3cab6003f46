/// <summary>
/// Skill event stages, with SKILL_MAX equal to the five events before it.
/// </summary>
public enum SkillEvent
{
	SKILL_BEGIN,
	SKILL_HIT,
	SKILL_END,
	SKILL_BJ,
	SKILL_DIE,
	SKILL_MAX
}
