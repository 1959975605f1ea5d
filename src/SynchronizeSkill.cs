/*
 * Concrete synchronize skill type; all of its members come from SynchronizeSkillBase.
 */
namespace Lorderix
{
    public class SynchronizeSkill : SynchronizeSkillBase
    {
    }
}
