// A sub-line of a splash message: an icon name and a text.
namespace Survival.Views.PrimitiveView.Models
{
    public class SplashSub
    {
        /// <summary>
        /// Holds a sprite name rather than a Sprite object.
        /// </summary>
        public readonly string Icon;
        public readonly string Text;

        public SplashSub(string icon, string text)
        {
            Icon = icon;
            Text = text;
        }
    }
}
