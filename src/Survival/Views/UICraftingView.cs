/*
 * Crafting window with a close button and two panel slots: AttachRecipes parents a panel under the
 * main transform and AttachInfo under the secondary one. DetachPanel only calls the panel's own
 * Detach, and Unlisten removes the close callback that Listen set.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views
{
    public class UICraftingView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Transform _main;
        [SerializeField] private Transform _secondary;

        public void Listen(Action onClose)
        {
            _close.Listen(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
        }

        public void AttachRecipes(IPanel panel)
        {
            panel.Attach(_main);
        }

        public void AttachInfo(IPanel panel)
        {
            panel.Attach(_secondary);
        }

        public void DetachPanel(IPanel panel)
        {
            panel.Detach();
        }
    }
}
