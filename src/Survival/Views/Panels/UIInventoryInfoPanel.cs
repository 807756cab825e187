/*
 * Shows the player's name, level and survival stats, and passes equipment storage, cell listeners
 * and refresh requests to one drag-container display. Set writes every stat at once. SetEquipment,
 * Listen and Refresh each delegate straight to the container display, so give it storage before
 * refreshing it.
 */
using System;
using Acme.Gui.Abstractions;
using Containers;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    public class UIInventoryInfoPanel : AbstractPanel
    {
        [SerializeField] private Text _playerName;
        [SerializeField] private Text _level;
        [SerializeField] private Image _health;
        [SerializeField] private Text _healthAmount;
        [SerializeField] private Text _bleed;
        [SerializeField] private Text _hunger;
        [SerializeField] private Text _thirst;

        [SerializeField] private UIDragContainerDisplay _items;

        public void SetEquipment(IStorage storage)
        {
            _items.Initialize(storage);
        }

        public void Listen(Action<int, IStorage> onCell, Action<int, IStorage> onDrag, UIDragItem dragItem)
        {
            _items.Listen(onCell, onDrag, dragItem);
        }

        public void Set(string playerName, int level, float health, int bleed, int hunger, int thirst)
        {
            _playerName.text = playerName;
            _level.text = level.ToString();

            // Health is a 0–1 fraction: it drives the fill image directly and is scaled by 100 and
            // truncated for the label, so 0.456 shows "45".
            _health.fillAmount = health;
            _healthAmount.text = ((int) (health * 100)).ToString();
            _bleed.text = bleed.ToString();
            _hunger.text = hunger.ToString();
            _thirst.text = thirst.ToString();
        }

        public void Refresh()
        {
            _items.Refresh();
        }
    }
}
