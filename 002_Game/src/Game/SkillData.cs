/*
 * Pairs a Skill reference with an unsigned level value.
 */
namespace Game
{
    public class SkillData
    {
        public uint level;
        public Skill skill;
    }
}
