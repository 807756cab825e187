/*
 * Extends IActivity with a hold interaction: Press returns a float, and IsUse and Release are also
 * declared.
 */
namespace Survival
{
    public interface IActivityLerp : IActivity
    {
        bool IsUse();
        float Press();
        void Release();
    }
}
