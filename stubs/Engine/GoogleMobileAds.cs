// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): no ad network; every call is
// recorded in AdsRecord.Calls, and an interstitial counts as loaded once it was requested.

namespace GoogleMobileAds.Api {

	/// <summary>The ad calls made so far, in order (e.g. "BannerView.LoadAd").</summary>
	public static class AdsRecord {
		public static List<string> Calls = new List<string>();
	}

	public class AdSize {
		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition {
		Top
	}

	public class AdFailedToLoadEventArgs : EventArgs {
	}

	/// <summary>An ad request; the test devices and extras go nowhere.</summary>
	public class AdRequest {
		public class Builder {
			public Builder AddTestDevice(string deviceId) {
				return this;
			}

			public Builder AddExtra(string key, string value) {
				return this;
			}

			public AdRequest Build() {
				return new AdRequest();
			}
		}
	}

	public class BannerView {
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
			AdsRecord.Calls.Add("BannerView");
		}

		public void LoadAd(AdRequest request) {
			AdsRecord.Calls.Add("BannerView.LoadAd");
		}

		public void Hide() {
			AdsRecord.Calls.Add("BannerView.Hide");
		}

		public void Destroy() {
			AdsRecord.Calls.Add("BannerView.Destroy");
		}
	}

	public class InterstitialAd {
		bool loaded;

		public InterstitialAd(string adUnitId) {
			AdsRecord.Calls.Add("InterstitialAd");
		}

		public void LoadAd(AdRequest request) {
			AdsRecord.Calls.Add("InterstitialAd.LoadAd");
			loaded = true;
		}

		public bool IsLoaded() {
			return loaded;
		}

		public void Show() {
			AdsRecord.Calls.Add("InterstitialAd.Show");
		}

		public void Destroy() {
			AdsRecord.Calls.Add("InterstitialAd.Destroy");
		}
	}
}
