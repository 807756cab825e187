/*
 * Declares a quest condition with setup, teardown and two boolean checks.
 */
namespace Quests
{
    public interface ICondition
    {
        void Initialize();
        void Destroy();
        bool IsActual();
        bool IsComplete();
    }
}
