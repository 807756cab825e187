// A splash message: an icon and a text, with optional sub-lines (e.g. a quest's rewards).
using UnityEngine;

namespace Survival.Views.PrimitiveView.Models
{
    public class ItemAdd
    {
        public readonly Sprite Icon;
        public readonly string Text;
        public readonly SplashSub[] Subs;

        public ItemAdd(Sprite icon, string text, SplashSub[] subs = null)
        {
            Icon = icon;
            Text = text;
            // Subs is never null, so callers can enumerate it without a check.
            Subs = subs ?? new SplashSub[0];
        }
    }
}
