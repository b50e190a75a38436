// Stand-in for the Google Mobile Ads SDK's InterstitialAd: no ad ever fills, so every load is answered with AdFailedToLoad.
using System;

namespace GoogleMobileAds.Api
{
	public class InterstitialAd
	{
		public InterstitialAd(string adUnitId)
		{
		}

#pragma warning disable CS0067 // no ad loads, so these are never raised
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;
#pragma warning restore CS0067
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public void LoadAd(AdRequest request)
		{
			if (AdFailedToLoad != null)
				AdFailedToLoad(this, new AdFailedToLoadEventArgs("No fill"));
		}

		public bool IsLoaded()
		{
			return false;
		}

		public void Show()
		{
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public AdFailedToLoadEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; private set; }
	}
}
