/*
 * Lists quest states. None is 0, so a fresh value reads as None.
 */
namespace Quests.Enums
{
    public enum QuestState
    {
        None,
        Awake,
        Start,
        Finished,
        Done
    }
}
