/*
 * Lists tool audio states. None is 0 and is the default value.
 */
namespace Survival.Models
{
    public enum ToolsAudioState
    {
        None,
        InAction,
        Action,
        DoneOutAction,
        FailOutAction
    }
}
