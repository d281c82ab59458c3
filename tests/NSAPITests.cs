/*
 * Tests that start the example game through Play.Title, take the NSAPI singleton, and check its
 * behaviour through event handlers, PlayerPrefs values and the console text captured by
 * Play.Output. Each test begins with Play.Title, which resets the static stat flag and opens a
 * fresh Android run with new PlayerPrefs. The stats test instead passes one prefs file to
 * Play.Title twice, so the second launch sees the first run's saved values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NSAPITests {

	[Fact]
	public void BannerLoadsForAnAdMobUnitIdAndFailsForThePlaceholder (){
		Play.Title ();
		NSAPI nsapi = NSAPI.instance;
		bool loaded = false;
		string failure = null;
		nsapi.OnBannerAdLoaded += (sender, args) => loaded = true;
		nsapi.OnBannerAdFailedToLoad += (sender, args) => failure = args.Message;

		// The loaded event fires before loadBannerAd returns, so the flag can be checked straight
		// after the call.
		string output = Play.Output (() => nsapi.loadBannerAd (NSAPI_AdSize.banner, NSAPI_AdPosition.top));
		Assert.True (loaded);
		Assert.Contains ("Firebase received_ad format=banner", output);
		Assert.Contains ("send action received_ad", output);

		// With the placeholder unit id the next load fails, and the failure message carries that
		// id.
		nsapi.admob_android_banner_adunit_id = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
		nsapi.loadBannerAd (NSAPI_AdSize.smart_banner, NSAPI_AdPosition.bottom);
		Assert.Contains ("YOUR_ADMOB_BANNER_AD_UNIT_ID", failure);
	}

	[Fact]
	public void InterstitialGivesWayToRecommendByRatioAndTakesOverInItsCooldown (){
		Play.Title ();
		NSAPI nsapi = NSAPI.instance;
		int loads = 0;
		bool closed = false;
		nsapi.OnInterstitialAdLoaded += (sender, args) => loads++;
		nsapi.OnInterstitialAdClosed += (sender, args) => closed = true;
		nsapi.loadInterstitialAd ();
		nsapi.loadRecommendGames ();
		// With a ratio of 1 and both ad kinds loaded, the first show goes to the recommend ad.
		// This uses up the recommend ad but leaves the interstitial ready.
		nsapi.interstitial_to_recommend_ratio = 1;

		Assert.Contains ("Chartboost interstitial shown", Play.Output (nsapi.showInterstitialAd));
		Assert.True (nsapi.isIntersititalAdReady ());
		Assert.False (nsapi.isRecommendGameReady ());

		// The second show opens the AdMob interstitial. Closing it loads the interstitial again,
		// which brings the load count to 2.
		Assert.Contains ("AdMob interstitial opening", Play.Output (nsapi.showInterstitialAd));
		Assert.True (closed);
		Assert.Equal (2, loads);
		Assert.True (nsapi.isIntersititalAdReady ());

		// Moving the last recommend time 61 seconds into the past is enough to make the recommend
		// ad ready again.
		PlayerPrefs.SetInt ("last_show_recommend_time", nsapi.getEpochTime () - 61);
		Assert.True (nsapi.isRecommendGameReady ());
	}

	[Fact]
	public void RewardStartsTheCooldownThatTheWaitDialogCountsInMinutes (){
		Play.Title ();
		NSAPI nsapi = NSAPI.instance;
		NSAPI_RewardEventArgs reward = null;
		nsapi.OnRewardedVideoAdRewarded += (sender, args) => reward = args;
		nsapi.loadRewardedVideoAd ();
		Assert.True (nsapi.isReadyToShowNextRewardVideo ());

		nsapi.showRewardedVideoAd ();
		Assert.Equal ("reward", reward.Type);
		Assert.Equal (1, reward.Amount);
		// The reward stores the current epoch time, allowing up to 5 seconds for the test to run.
		Assert.InRange (PlayerPrefs.GetInt ("last_rewarded_video_time"), nsapi.getEpochTime () - 5, nsapi.getEpochTime ());
		Assert.False (nsapi.isReadyToShowNextRewardVideo ());
		Assert.True (nsapi.isRewardedVideoAdReady ());

		// Here the last reward is 4 × 3600 − 630 seconds ago, so 630 seconds of the wait remain.
		// The dialog shows 630 / 60 = 10.5 as 10 minutes.
		PlayerPrefs.SetInt ("last_rewarded_video_time", nsapi.getEpochTime () - 4 * 3600 + 630);
		nsapi.showRewardVideoWaitDialog ();
		Assert.True (nsapi.okDialog.activeSelf);
		Assert.Equal ("Please wait for 10 minutes for next video", nsapi.okDialogText.text);
		nsapi.okDialogConfirm ();
		Assert.False (nsapi.okDialog.activeSelf);

		// Going one second past four hours ends the cooldown.
		PlayerPrefs.SetInt ("last_rewarded_video_time", nsapi.getEpochTime () - 4 * 3600 - 1);
		Assert.True (nsapi.isReadyToShowNextRewardVideo ());
	}

	[Fact]
	public void StatsSendNewOnceDailyAndLaunchFromTheFirstCopyThenAliveEachMinute (){
		// This file is reused by the second launch below.
		string prefs = System.IO.Path.GetTempFileName ();
		string output = Play.Output (() => Play.Title (prefs));
		Assert.Contains ("send action new", output);
		Assert.Contains ("send action daily", output);
		Assert.Contains ("send action launch", output);

		// Loading Title again in the same run sends no stats and keeps a single NSAPI object.
		Assert.DoesNotContain ("send action", Play.Output (() => SceneManager.LoadScene ("Title")));
		Assert.Single (Engine.objects, go => go.GetComponent<NSAPI> () != null);

		// 61 seconds of frames send alive once.
		Assert.Contains ("send action alive", Play.Output (() => Play.Run (61)));
		Assert.Equal (1, PlayerPrefs.GetInt ("alive_count"));

		// A second launch with the same prefs sends launch again, but not new or daily.
		output = Play.Output (() => Play.Title (prefs));
		Assert.DoesNotContain ("send action new", output);
		Assert.DoesNotContain ("send action daily", output);
		Assert.Contains ("send action launch", output);
	}

	[Fact]
	public void BackKeyOnAndroidAsksForOneRatingElseShowsRecommend (){
		Play.Title ();
		NSAPI nsapi = NSAPI.instance;
		nsapi.loadRecommendGames ();
		Assert.Contains ("Chartboost interstitial shown", Play.Output (() => Play.Key (KeyCode.Escape)));
		Assert.False (nsapi.rateUsPanel.activeSelf);

		// With an alive count of 3, the back key opens the rating panel instead of the recommend
		// ad.
		PlayerPrefs.SetInt ("alive_count", 3);
		Play.Key (KeyCode.Escape);
		Assert.True (nsapi.rateUsPanel.activeSelf);
		Assert.Contains ("OpenURL market://details?id=com.examplestudio.bowmaster", Play.Output (nsapi.rateUs));
		nsapi.hideRateUsDialog ();
		// After rating, the back key no longer opens the panel.
		Play.Key (KeyCode.Escape);
		Assert.False (nsapi.rateUsPanel.activeSelf);

		// On iPhone the back key is not handled.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Assert.DoesNotContain ("onBackKey", Play.Output (() => Play.Key (KeyCode.Escape)));

		Assert.Contains ("OpenURL http://ad.example/ad/getMoreGameWeb.php?game_id=", Play.Output (nsapi.showMoreGames));
	}
}
