// Shows a gained item (icon, text and sub-lines) on the HUD for a while.
using System.Linq;
using DG.Tweening;
using Survival.Views.PrimitiveView.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.PrimitiveView
{
    public class SplashView : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _text;
        [SerializeField] private Text _subs;
        [SerializeField] private float _duration = 2f;
        private Tween _hide;

        /// <summary>
        /// Sets the icon and title, and writes the sub-lines one per line. The view is shown before
        /// the hide timer restarts.
        /// </summary>
        public void ShowItemGet(ItemAdd item)
        {
            _icon.sprite = item.Icon;
            _text.text = item.Text;
            _subs.text = string.Join("\n", item.Subs.Select(s => s.Text));
            gameObject.SetActive(true);
            // Kills the pending hide, so an earlier splash's timer can't hide this one early. Each
            // show stays for the full _duration.
            _hide?.Kill();
            _hide = DOVirtual.DelayedCall(_duration, () => gameObject.SetActive(false));
        }
    }
}
