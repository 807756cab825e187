// Stand-in for the maker's ad service (Acme.Advertising, Acme.Ad): no ad is ever available (NotLoaded, no callback); only a test's PaidAdvertise.Next makes one finish.
using System;
using Acme.Advertising.Enums;

namespace Acme.Advertising.Enums
{
	public enum Advertise { Chest, ChristmasVideo, GameOver, OnHud, Pause, Reward, Rewarded, Video }

	public enum AdvertiseResult { Success, Finished, Completed, Skipped, Empty, Error, NoInternet, NoInternetConnection, NotImplemented, NotLoaded, Wait }

	public enum BannerPosition { Bottom, BottomCenter }
}

namespace Acme.Advertising
{
	public class PaidAdvertise
	{
		// Set by tests only: the next Show reports this result (returned and passed to its callback), then it is cleared.
		public static AdvertiseResult? Next;

		public AdvertiseResult Show(Advertise place, Action<AdvertiseResult> onComplete)
		{
			if (Next == null) return AdvertiseResult.NotLoaded;
			var result = Next.Value;
			Next = null;
			onComplete?.Invoke(result);
			return result;
		}

		public void Preload(Advertise place) { }
	}

	public class RegularAdvertise
	{
		public void Show(Advertise place, Action<AdvertiseResult> onComplete = null) { }

		public void Preload(Advertise place) { }
	}

	public class BannerController
	{
		public void Show(BannerPosition position) { }

		public void Hide() { }
	}
}

namespace Acme.Ad
{
	public class AdSdk : UnityEngine.MonoBehaviour { }
}

namespace Acme.Advertising.Signals
{
	// Fired when an ad closes; nothing fires it while no ad is ever available.
	public class OnComplete : Zenject.Signal<OnComplete> { }
}
