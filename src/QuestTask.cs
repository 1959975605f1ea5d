/*
 * Concrete quest task type; all of its members come from QuestTaskBase.
 */
namespace Lorderix
{
    public class QuestTask : QuestTaskBase
    {
    }
}
