/*
 * Declares show and hide signals that each carry a string, and bundles the two so they can be
 * injected as one dependency.
 */
using Zenject;

namespace Survival.Signals
{
	public class ShowStatus : Signal<string, ShowStatus> {}
	public class HideStatus : Signal<string, HideStatus> {}

	public class StatusSignals{
		public readonly ShowStatus Show;
		public readonly HideStatus Hide;

		public StatusSignals(ShowStatus show,
			HideStatus hide){
			Show = show;
			Hide = hide;
		}
	}
}
