// UI helpers: sprites by name (blank placeholders named after the sprite) and a CanvasGroup fade.
using Acme.Helpers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Other.UISupport
{
    public static class UISupport
    {
        public static Sprite GetSprite(string name)
        {
            // A null or empty name gives no sprite; any other name gives a new blank Sprite that
            // carries only that name.
            return string.IsNullOrEmpty(name) ? null : new Sprite {name = name};
        }

        public static void SetSprite(this Image image, string name)
        {
            image.sprite = GetSprite(name);
        }

        public static Tween DoAlpha(CanvasGroup group, float alpha, float duration)
        {
            return group.DoAlpha(alpha, duration);
        }
    }
}
