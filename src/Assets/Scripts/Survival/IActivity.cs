/*
 * Describes an action with an icon and an int priority, which is checked against a ScreenState
 * before Act.
 */
using Survival.Windows;

namespace Survival
{
    public interface IActivity
    {
        string Icon { get; }
        int Priority { get; }
        bool IsActual(ScreenState state);
        void Act();
    }
}
