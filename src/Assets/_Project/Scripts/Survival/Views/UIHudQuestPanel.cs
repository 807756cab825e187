/*
 * HUD panel that shows started quests on a fixed pool of UIQuestButton instances, each bound to
 * one uid while it is active.
 */
using System;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using DG.Tweening;
using JetBrains.Annotations;
using Quests;
using Survival.Widgets;
using UnityEngine;

namespace Survival.Views
{
    public class UIHudQuestPanel : AbstractPanel
    {
        [SerializeField]
        private UIQuestButton[] _buttons;
        private Action _onActive;
        
        public void Add(string uid, Sprite icon)
        {
            // Uses the first inactive button; First throws when every button is in use.
            var button = _buttons.First(x => !x.gameObject.activeInHierarchy);
            button.Show(uid, icon);
            button.Highlight();
        }

        public void Remove(string uid)
        {
            // Remove and Shade also throw when no button holds the uid.
            _buttons.First(x => x.Uid == uid).Hide();
        }

        public void Highlight(string uid)
        {
            var button = _buttons.First(x => x != null && x.Uid == uid);
            button.Highlight();
        }

        public void Shade(string uid)
        {
            _buttons.First(x => x.Uid == uid).Shade();
        }

        public void Listen(Action<string> onClick, Action onActive)
        {
            _onActive = onActive;
            for (var i = 0; i < _buttons.Length; i++)
            {
                var button = _buttons[i];
                // The per-iteration copy gives each closure its own button, and Uid is read at
                // click time, so the click reports whichever quest the button shows then.
                _buttons[i].Listen(() => { onClick(button.Uid); });
            }
        }

        public override void Unlisten()
        {
            foreach (var button in _buttons)
            {
                // Unity's overloaded bool check skips buttons that were destroyed.
                if (button)
                {
                    button.Unlisten();
                }
            }
        }

        private void OnEnable()
        {
            // _onActive is set only by Listen, so before that call enabling the panel does
            // nothing.
            if (_onActive != null)
            {
                _onActive();
            }
        }
    }
}
