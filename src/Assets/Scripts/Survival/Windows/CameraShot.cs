/*
 * Lists two camera framings. Far is 0 and is the default value.
 */
namespace Survival.Windows
{
    public enum CameraShot
    {
        Far,
        Close
    }
}
