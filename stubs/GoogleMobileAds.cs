// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): no ad network is reached. A
// request loads for an ad unit id of AdMob's form ("ca-app-pub-..."), and fails with a message for
// any other; showing a loaded ad runs its events as a user watching it to the end and closing it
// would. Each step prints a line.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api {

	public class AdSize {
		public static readonly AdSize Banner = new AdSize (), SmartBanner = new AdSize ();
	}

	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdRequest {
		public const string TestDeviceSimulator = "SIMULATOR";
		public readonly List<string> TestDevices = new List<string> ();

		public class Builder {
			public AdRequest Build (){
				return new AdRequest ();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message { get; set; }
	}

	public class Reward : EventArgs {
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	/// <summary>
	/// What the banner, the interstitial and the rewarded video share: loading, and the events of a
	/// showing.
	/// </summary>
	public abstract class Ad {
		readonly string kind;
		bool loaded;

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		protected Ad (string kind){
			this.kind = kind;
		}

		protected void Load (string adUnitId){
			loaded = adUnitId.StartsWith ("ca-app-pub-");
			if (loaded)
				Raise ("loaded " + adUnitId, OnAdLoaded, EventArgs.Empty);
			else
				Raise ("failed to load", OnAdFailedToLoad, new AdFailedToLoadEventArgs { Message = "Invalid ad unit id " + adUnitId });
		}

		protected void Raise<T> (string step, EventHandler<T> handler, T args){
			Console.WriteLine ("AdMob " + kind + " " + step);
			if (handler != null)
				handler (this, args);
		}

		public bool IsLoaded (){
			return loaded;
		}

		public virtual void Show (){
			if (!loaded) {
				Console.WriteLine ("AdMob " + kind + " not loaded");
				return;
			}
			loaded = false;
			Raise ("opening", OnAdOpening, EventArgs.Empty);
			Play ();
			Raise ("closed", OnAdClosed, EventArgs.Empty);
		}

		protected virtual void Play (){
		}

		public void Destroy (){
			loaded = false;
			Console.WriteLine ("AdMob " + kind + " destroyed");
		}
	}

	public class BannerView : Ad {
		readonly string adUnitId;

		public BannerView (string adUnitId, AdSize adSize, AdPosition position) : base ("banner"){
			this.adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request){
			Load (adUnitId);
		}

		public override void Show (){
			Console.WriteLine ("AdMob banner shown");
		}

		public void Hide (){
			Console.WriteLine ("AdMob banner hidden");
		}
	}

	public class InterstitialAd : Ad {
		readonly string adUnitId;

		public InterstitialAd (string adUnitId) : base ("interstitial"){
			this.adUnitId = adUnitId;
		}

		public void LoadAd (AdRequest request){
			Load (adUnitId);
		}
	}

	public class RewardBasedVideoAd : Ad {
		public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd ();

		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;

		RewardBasedVideoAd () : base ("rewarded video"){
		}

		public void LoadAd (AdRequest request, string adUnitId){
			Load (adUnitId);
		}

		protected override void Play (){
			Raise ("started", OnAdStarted, EventArgs.Empty);
			Raise ("rewarded", OnAdRewarded, new Reward { Type = "reward", Amount = 1 });
		}
	}
}
