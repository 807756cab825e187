/*
 * Adapts the marker view to the HUD, panel and late-step interfaces by wiring the marker signals
 * to the view and forwarding the late step.
 */
using Markers.Signals;
using Spreadsheets.Stepables;
using Survival;
using UnityEngine;

namespace Markers
{
    public class HudMarkerManager : IHud, ILateStepable, Acme.Gui.Interfaces.IPanel
    {
        private readonly UIHudMarkerView _view;
        private readonly ListenMarker _listen;
        private readonly UnlistenMarker _unlisten;
        private readonly Survival.Views.Panels.UiPointer _uiPointer;
        private readonly Zenject.DiContainer _container;
        private Vector2 _firstVector2;
        private Vector2 _secondVector2;
        private float _angle;
        private Transform _parent;

        public HudMarkerManager(UIHudMarkerView view, ListenMarker listen, UnlistenMarker unlisten)
        {
            _view = view;
            _listen = listen;
            _unlisten = unlisten;
            // From here on, each ListenMarker fire creates a panel in the view and each
            // UnlistenMarker fire removes one.
            _listen.Listen(_view.OnCreate);
            _unlisten.Listen(_view.OnRemove);
        }

        public string Uid => "Markers";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        /// <summary>
        /// Counts as paused whenever the view or one of its parents is inactive.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        /// <summary>
        /// The view itself only processes markers on every second call.
        /// </summary>
        public void LateStep()
        {
            _view.LateUpdate();
        }
    }
}
