/*
 * Declares a callback that receives a boolean detection result.
 */
namespace Survival
{
    public interface IPlayerDetect
    {
        void PlayerDetect(bool result);
    }
}
