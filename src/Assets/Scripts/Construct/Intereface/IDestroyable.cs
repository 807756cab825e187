/*
 * Declares a single callback for objects that react to being destroyed.
 */
namespace Construct.Intereface
{
    public interface IDestroyable
    {
        void OnDestroyed();
    }
}
