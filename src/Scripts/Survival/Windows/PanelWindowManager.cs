/*
 * Window manager base that owns a list of panels: the constructor attaches each panel to the
 * container view in list order, and Listen and Unlisten forward to every panel.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using System.Collections.Generic;

namespace Survival.Windows
{
    public abstract class PanelWindowManager<T> : AbstractWindowManager where T : IPanel
    {
        private readonly List<T> _panels;

        protected PanelWindowManager(IPanelContainer view, List<T> panels) : base(view)
        {
            _panels = panels;

            foreach (var panel in _panels)
            {
                view.Attach(panel);
            }
        }

        public override void Listen()
        {
            foreach (var panel in _panels)
            {
                panel.Listen();
            }
        }

        public override void Unlisten()
        {
            foreach (var panel in _panels)
            {
                panel.Unlisten();
            }
            // Panels are unsubscribed before the base window's own teardown runs.
            base.Unlisten();
        }
    }
}
