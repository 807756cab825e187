/*
 * Update-announcement window showing version, header and body text, with a back button and a more
 * button; Listen binds both and Unlisten unbinds them.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    public class UIUpdatesAnnounceView : AbstractWindowPrefab
    {
        [SerializeField] private Text _version;
        [SerializeField] private Text _header;
        [SerializeField] private TMP_Text _text;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _more;

        public void Listen(Action onBack, Action onMore)
        {
            _more.Listen(onMore);
            _close.Listen(onBack);
        }

        public override void Unlisten()
        {
            _more.Unlisten();
            _close.Unlisten();
        }

        public void Set(string version, string header, string text)
        {
            // The version argument is a format string, and its {0} receives the application
            // version.
            _version.text = string.Format(version, Application.version);
            _header.text = header;
            _text.text = text;
        }
    }
}
