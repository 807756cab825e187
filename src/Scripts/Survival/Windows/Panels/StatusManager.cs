/*
 * Connects the show and hide status signals to the matching HUD status-bar methods while
 * listening, and removes both on Unlisten.
 */
using Survival.Signals;
using Survival.Views.Panels;

namespace Survival.Windows.Panels {
	public class StatusManager {

		private readonly UIHudStatusBar _view;
		private readonly StatusSignals _status;

		public StatusManager(UIHudStatusBar view, StatusSignals status) {
			_view = view;
			_status = status;
		}

		public void Listen() {
			_status.Show.Listen(_view.ShowStatus);
			_status.Hide.Listen(_view.HideStatus);
		}

		public void Unlisten() {
			_status.Show.Unlisten(_view.ShowStatus);
			_status.Hide.Unlisten(_view.HideStatus);
		}
	}
}
