/*
 * Runs a HUD panel that prints a localized "gained item" line. The constructor subscribes to the
 * item-gained and language-changed signals and never unsubscribes, so Listen and Unlisten have
 * nothing to do. The format label is set once at construction and again on each language change.
 */
using System;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using Survival.Signals;
using Survival.Views;
using Things.Models;
using UnityEngine;

namespace Survival.Windows
{
    public class ConsoleManager : IHud
    {
        private readonly UIConsoleView _view;
        private readonly Items _db;
        private readonly LocalizationManager _localization;
        private readonly AddMessage _addMessage;
        private readonly AddItemMessage _addItemMessage;
        private readonly global::Acme.Localization.Signals.LocalizationSignal.OnLanguageChanged _languageChanged;
        private bool _listen;

        public ConsoleManager(UIConsoleView view, Items db, LocalizationManager localization ,AddItemMessage addItemMessage, global::Acme.Localization.Signals.LocalizationSignal.OnLanguageChanged languageChanged)
        {
            _view = view;
            _db = db;
            _localization = localization;
            _addItemMessage = addItemMessage;
            _languageChanged = languageChanged;
            
            _addItemMessage.Listen(Show);
            _languageChanged.Listen(SetLable);
            
            SetLable();
        }

        public string Uid => "Console";

        private void SetLable()
        {
            _view.SetLable(_localization.Get("Console", "GainedItemFormat"));
        }

        /// <summary>
        /// Looks the item up in the database for its icon and uid, then localizes its name under
        /// that uid.
        /// </summary>
        private void Show(ThingType item, int count)
        {
            D.Log("ShowConsole");
            var model = _db.Get(item);
            _view.Show(model.Icon, _localization.Get(model.Uid.Uid, "Name"), count);
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        /// <summary>
        /// Left empty because the signal subscriptions made in the constructor stay active while
        /// the panel is detached.
        /// </summary>
        public void Listen()
        {
        }

        public void Unlisten()
        {
        }
    }
}
