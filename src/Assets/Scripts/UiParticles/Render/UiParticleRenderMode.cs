/*
 * Lists two particle render modes. Billboard is 0 and is the default value.
 */
namespace UiParticles
{
    public enum UiParticleRenderMode
    {
        Billboard,
        StreachedBillboard
    }
}
