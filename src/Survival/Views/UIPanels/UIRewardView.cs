/*
 * Reward window showing a dublon counter, per-slot reward cells, and take and double buttons.
 * Listen shows the dublon view and binds both buttons, and Unlisten unbinds them. SetReward writes
 * icon and amount into the reward cell at the given index, which must lie inside the configured
 * array.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIRewardView : AbstractWindowPrefab
    {
        [SerializeField] private UIDublonView _dublon;
        [SerializeField] private Image _box;

        [SerializeField] private UISimpleButton _take;
        [SerializeField] private UISimpleButton _double;

        [SerializeField] private UIIslandRewardCell[] _rewards;

        private void Start()
        {
            // pixelHeight is an int, so this is integer division: it places the box 85 units below
            // half the screen height, and a 1080-pixel screen gives y = -625.
            _box.transform.localPosition = new Vector3(0, -Camera.main.pixelHeight / 2 - 85, 0);
        }

        public void Listen(Action onTake, Action onDouble)
        {
            _dublon.Show();

            _take.Listen(onTake);
            _double.Listen(onDouble);
        }

        public override void Unlisten()
        {
            _take.Unlisten();
            _double.Unlisten();
        }

        public void SetDublon(int count)
        {
            _dublon.SetDublon(count);
        }

        public void SetReward(int index, string icon, string amount)
        {
            _rewards[index].Set(icon, amount);
        }
    }
}
