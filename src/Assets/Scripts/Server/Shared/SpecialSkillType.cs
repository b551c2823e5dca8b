/*
 * Special skill codes stored as bytes; they start at four, with gaps.
 */
namespace LorvaTo.Server.Shared
{
    public enum SpecialSkillType : byte
    {
        SpecialSkill04 = 4,
        SpecialSkill07 = 7,
        SpecialSkill08 = 8,
        SpecialSkill09 = 9,
        SpecialSkill10 = 10
    }
}
