/*
 * Acts as one persistent hub for ads, analytics and exit prompts, reached through the static
 * instance. It creates and reloads AdMob banner, interstitial and rewarded-video ads, turns each
 * ad callback into a Firebase event plus an HTTP form post, and re-raises it through its own C#
 * events. PlayerPrefs keeps the state that must outlive a session: last reward and recommend
 * times, the alive counter, the rated flag, and the first-run and daily markers. Each load method
 * must run before its show method.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using ChartboostSDK;
using Firebase.Analytics;

public class NSAPI :  MonoBehaviour {

	/// <summary>
	/// Static, so it survives scene reloads; the stats setup, with its launch post and repeating
	/// alive timer, runs only once per process.
	/// </summary>
	static bool GnuStat_initialized;
	string mPackagename;
	string mDeviceId;
	private string mChannelId;

	string mVersion = "1.0.2";
	public string quavilix_game_id = "YOUR_GAME_ID";
	public string mShowAd = "2017.07.11";


	private string mRegionId = string.Empty;

	public string admob_android_banner_adunit_id = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
	public string admob_android_interstitial_adunit_id = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
	public string admob_android_rewarded_video_adunit_id =  "YOUR_ADMOB_REWARDED_VIDEO_AD_UNIT_ID";


	public string admob_ios_banner_adunit_id = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
	public string admob_ios_interstitial_adunit_id = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
	public string admob_ios_rewarded_video_adunit_id =  "YOUR_ADMOB_REWARDED_VIDEO_AD_UNIT_ID";

	public string android_package_name = "com.examplestudio.bowmaster";
	public string itunes_app_id = "YOUR_ITUNES_APP_ID";

	/// <summary>
	/// Cooldown between rewarded videos, in hours; isReadyToShowNextRewardVideo multiplies it by
	/// 3600, so 4 gives 14400 seconds.
	/// </summary>
	public int rewarded_video_hours = 4;

	/// <summary>
	/// RewardBasedVideoAd.Instance is one shared object, so its handlers must be attached once; a
	/// fresh attach on every reload would fire each handler several times per callback.
	/// </summary>
	private bool rewardedVideoAd_handler_registered = false;

	/// <summary>
	/// Weighs recommended games against interstitials in showInterstitialAd; with 3, about one show
	/// in three goes to recommended games.
	/// </summary>
	public int interstitial_to_recommend_ratio = 3;

    /// <summary>
    /// Minimum minutes between two recommended-game shows, checked in isRecommendGameReady.
    /// </summary>
    public int recommend_min = 1;

    public string admob_test_device_id = "YOUR_TEST_DEVICE_ID";

	public GameObject rateUsPanel;
	public GameObject okDialog;
	public Text okDialogText;

	BannerView bannerView;
	InterstitialAd interstitial;
	RewardBasedVideoAd rewardedVideo;


	public static NSAPI instance;


	/// <summary>
	/// Each of these is raised from the matching Handle method, only when it has subscribers, with
	/// the ad object as sender.
	/// </summary>
	public event System.EventHandler<EventArgs> OnBannerAdLoaded;
    public event System.EventHandler<NSAPI_AdFailedToLoadEventArgs> OnBannerAdFailedToLoad;
	public event System.EventHandler<EventArgs> OnBannerAdOpening;
	public event System.EventHandler<EventArgs> OnBannerAdLeavingApplication;
	public event System.EventHandler<EventArgs> OnBannerAdClosed;


	public event System.EventHandler<EventArgs> OnInterstitialAdLoaded;
    public event System.EventHandler<NSAPI_AdFailedToLoadEventArgs> OnInterstitialAdFailedToLoad;
    public event System.EventHandler<EventArgs> OnInterstitialAdOpening;
	public event System.EventHandler<EventArgs> OnInterstitialAdLeavingApplication;
	public event System.EventHandler<EventArgs> OnInterstitialAdClosed;

	public event System.EventHandler<EventArgs> OnRewardedVideoAdLoaded;
    public event System.EventHandler<NSAPI_AdFailedToLoadEventArgs> OnRewardedVideoAdFailedToLoad;
    public event System.EventHandler<EventArgs> OnRewardedVideoAdOpening;
	public event System.EventHandler<EventArgs> OnRewardedVideoAdStarted;
	public event System.EventHandler<NSAPI_RewardEventArgs> OnRewardedVideoAdRewarded;
	public event System.EventHandler<EventArgs> OnRewardedVideoAdLeavingApplication;
	public event System.EventHandler<EventArgs> OnRewardedVideoAdClosed;



	/// <summary>
	/// A later copy, as from a reloaded scene, destroys itself, so only the first is kept across scenes.
	/// </summary>
	private void Awake(){
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (this.gameObject);
			return;
		}
		// Reached only by the kept instance, since a duplicate returns above.
		DontDestroyOnLoad (this.gameObject);


		initGnuStat ();
	}
		
	public void Update(){
		// Only the Android back key is watched; it routes to onExitGame.
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyUp (KeyCode.Escape)) {
				onBackKey ();
				return;
			}
		}
	}

	#region AdMob - BannerAd

	/// <summary>
	/// Always uses the Android banner unit id, whatever the platform. Each call destroys the old banner
	/// and builds a new one.
	/// </summary>
	public void loadBannerAd(NSAPI_AdSize size, NSAPI_AdPosition pos){
		string adUnitId = this.admob_android_banner_adunit_id;


		
		// Unknown sizes fall back to a standard banner, and unknown positions to the bottom.
		AdSize adSize = AdSize.Banner;
		switch (size) {
		case NSAPI_AdSize.banner:
			adSize = AdSize.Banner;
			break;
		case NSAPI_AdSize.smart_banner:
			adSize = AdSize.SmartBanner;
			break;
		default:
			adSize = AdSize.Banner;
			break;
		}


		AdPosition adPos = AdPosition.Bottom;

		switch (pos) {
		
		case NSAPI_AdPosition.top:
			adPos = AdPosition.Top;
			break;
		case NSAPI_AdPosition.bottom:
			adPos = AdPosition.Bottom;
			break;

		case NSAPI_AdPosition.top_left:
			adPos = AdPosition.TopLeft;
			break;
		case NSAPI_AdPosition.top_right:
			adPos = AdPosition.TopRight;
			break;

		case NSAPI_AdPosition.bottom_left:
			adPos = AdPosition.BottomLeft;
			break;
		case NSAPI_AdPosition.bottom_right:
			adPos = AdPosition.BottomRight;
			break;

		case NSAPI_AdPosition.center:
			adPos = AdPosition.Center;
			break;
		default:
			adPos = AdPosition.Bottom;
			break;
			
		}

		// Destroying first keeps a previous banner from staying on screen once the field points at
		// the new one.
		if (bannerView != null) {
			bannerView.Destroy ();
		}
		bannerView = new BannerView(adUnitId, adSize, adPos);

		bannerView.OnAdLoaded += HandleBannerOnAdLoaded;
		bannerView.OnAdClosed += HandleBannerOnAdClosed;
		bannerView.OnAdLeavingApplication += HandleBannerOnAdLeavingApplication;
		bannerView.OnAdOpening += HandleBannerOnAdOpending;
		bannerView.OnAdFailedToLoad += HandleBannerOnAdFailedToLoad;

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

		// Both the configured device and the simulator get test ads instead of live ones.
		request.TestDevices.Add (admob_test_device_id);
		request.TestDevices.Add(GoogleMobileAds.Api.AdRequest.TestDeviceSimulator);

		// Load the banner with the request.
		bannerView.LoadAd(request);


	}


	public void showBannerAd(){

		// Needs loadBannerAd to have run first, since bannerView is only created there.
		bannerView.Show ();
	}

	public void hideBannerAd(){

		// GameController calls this straight after loading, so the banner stays hidden until
		// showBannerAd.
		bannerView.Hide ();

	}


	#region admob banner delegate
	/// <summary>
	/// Every ad handler follows the same pattern: log, send a stat named after the event with the
	/// ad format as value, then forward to subscribers.
	/// </summary>
	public void HandleBannerOnAdLoaded(object sender, EventArgs args){
		Debug.Log ("HandleBannerOnLoaded");
		sendStatString ("received_ad", "format", "banner");
		if (OnBannerAdLoaded != null) {
			OnBannerAdLoaded (sender, args);
		}
	}

	public void HandleBannerOnAdOpending(object sender, EventArgs args){
		Debug.Log ("HandleBannerOnAdOpending");
		sendStatString ("start_ad","format","banner");
		if (OnBannerAdOpening != null) {
			OnBannerAdOpening (sender, args);
		}
	}

	public void HandleBannerOnAdClosed(object sender, EventArgs args){
		Debug.Log ("HandleBannerOnAdClosed");
		sendStatString ("end_ad","format","banner");
		if (OnBannerAdClosed != null) {
			OnBannerAdClosed (sender, args);
		}
	}

	public void HandleBannerOnAdLeavingApplication(object sender, EventArgs args){
		Debug.Log ("HandleBannerOnAdLeavingApplication");
		sendStatString ("click_ad","format","banner");
		if (OnBannerAdLeavingApplication != null) {
			OnBannerAdLeavingApplication (sender, args);
		}
	}

	/// <summary>
	/// Subscribers get only the message, copied into the wrapper's own argument type; the wrapper
	/// is built only when someone listens.
	/// </summary>
	public void HandleBannerOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args){
        Debug.Log ("HandleBannerOnAdFailedToLoad :" + args.Message);
		sendStatString ("failed_ad","format","banner");
		if (OnBannerAdFailedToLoad != null) {
	        NSAPI_AdFailedToLoadEventArgs myParam = new NSAPI_AdFailedToLoadEventArgs();
	        myParam.Message = args.Message;
	        OnBannerAdFailedToLoad(sender, myParam);
		}

	}
	#endregion


	#endregion


	#region AdMob - InterstitialAd 

	/// <summary>
	/// Each call destroys the old interstitial, makes a new one and attaches fresh handlers to it.
	/// </summary>
	public void loadInterstitialAd(){
		string adUnitId = this.admob_android_interstitial_adunit_id;


		if (interstitial != null) {
			interstitial.Destroy ();
		}
		interstitial = new InterstitialAd (adUnitId);

		interstitial.OnAdLoaded += HandleInterstitialOnAdLoaded;
		interstitial.OnAdClosed += HandleInterstitialOnAdClosed;
		interstitial.OnAdLeavingApplication += HandleInterstitialOnAdLeavingApplication;
		interstitial.OnAdOpening += HandleInterstitialOnAdOpending;
		interstitial.OnAdFailedToLoad += HandleInterstitialOnAdFailedToLoad;

	

	

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

		request.TestDevices.Add (admob_test_device_id);
		request.TestDevices.Add(GoogleMobileAds.Api.AdRequest.TestDeviceSimulator);

		interstitial.LoadAd(request);
	}


	/// <summary>
	/// When both sources are ready, a weighted coin picks one; otherwise whichever is ready is
	/// shown. With ratio 3, Random.value 0.2 gives flip 0.6, below 1, so recommended games win.
	/// </summary>
	public void showInterstitialAd(){

		if (interstitial == null) {
			return;
		}

		if (isRecommendGameReady() && isIntersititalAdReady()) {

			float flip = UnityEngine.Random.value * interstitial_to_recommend_ratio;
			if (flip < 1) {
				// showRecommendGames checks readiness again and records the show time.
				showRecommendGames ();
			} else {
				interstitial.Show ();
			}

		} else {
			if (isIntersititalAdReady ()) {
				interstitial.Show ();
			} else if (isRecommendGameReady ()) {
				showRecommendGames ();
			}else{
				Debug.Log("both interstitial and recommend is not ready");
			}
		}
	}

	public bool isIntersititalAdReady(){
		if (interstitial == null) {
			return false;
		}
		return interstitial.IsLoaded ();
	}


	#region admob interstitial delegate
	public void HandleInterstitialOnAdLoaded(object sender, EventArgs args){
		Debug.Log ("HandleInterstitialOnLoaded");
		sendStatString ("received_ad","format","interstitial");
		if (OnInterstitialAdLoaded != null) {
			OnInterstitialAdLoaded (sender, args);
		}
	}

	public void HandleInterstitialOnAdOpending(object sender, EventArgs args){
		Debug.Log ("HandleInterstitialOnAdOpending");
		sendStatString ("start_ad","format","interstitial");
		if (OnInterstitialAdOpening != null) {
			OnInterstitialAdOpening (sender, args);
		}
	}

	public void HandleInterstitialOnAdClosed(object sender, EventArgs args){
		Debug.Log ("HandleInterstitialOnAdClosed");
		sendStatString ("end_ad","format","interstitial");
		// A shown interstitial cannot be reused, so a new one is requested here;
		// loadInterstitialAd destroys the closed one.
		loadInterstitialAd ();
		if (OnInterstitialAdClosed != null) {
			OnInterstitialAdClosed (sender, args);
		}
	}

	public void HandleInterstitialOnAdLeavingApplication(object sender, EventArgs args){
		Debug.Log ("HandleInterstitialOnAdLeavingApplication");
		sendStatString ("click_ad","format","interstitial");
		if (OnInterstitialAdLeavingApplication != null) {
			OnInterstitialAdLeavingApplication (sender, args);
		}
	}

	public void HandleInterstitialOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args){
        Debug.Log ("HandleInterstitialOnAdFailedToLoad :" + args.Message);
		sendStatString ("failed_ad","format","interstitial");
		if (OnInterstitialAdFailedToLoad != null) {
            NSAPI_AdFailedToLoadEventArgs myParam = new NSAPI_AdFailedToLoadEventArgs();
	        myParam.Message = args.Message;
            OnInterstitialAdFailedToLoad(sender, myParam);
		}

	}

	#endregion





	#endregion






	#region AdMob - RewardedVideoAd

	public void loadRewardedVideoAd(){
		string adUnitId = this.admob_android_rewarded_video_adunit_id;

		// The shared instance is fetched on every call, so the unit id passes with each LoadAd
		// instead of at construction.
		rewardedVideo = RewardBasedVideoAd.Instance;

		if (!rewardedVideoAd_handler_registered) {
			// Called when an ad request has successfully loaded.
			rewardedVideo.OnAdLoaded += HandleRewardedVideoOnAdLoaded;

			// Called when the ad is closed.
			rewardedVideo.OnAdClosed += HandleRewardedVideoOnAdClosed;

			// Called when the ad click caused the user to leave the application.
			rewardedVideo.OnAdLeavingApplication += HandleRewardedVideoOnAdLeavingApplication;

			// Called when an ad request has opened full screen content.
			rewardedVideo.OnAdOpening += HandleRewardedVideoOnAdOpending;

			// Called when an ad request failed to load.
			rewardedVideo.OnAdFailedToLoad += HandleRewardedVideoOnAdFailedToLoad;

			rewardedVideo.OnAdStarted += HandleRewardedVideoOnAdStarted;

			rewardedVideo.OnAdRewarded += HandleRewardedVideoOnAdRewarded;

	
			rewardedVideoAd_handler_registered = true;
		}

		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();

		request.TestDevices.Add (admob_test_device_id);
		request.TestDevices.Add(GoogleMobileAds.Api.AdRequest.TestDeviceSimulator);

		rewardedVideo.LoadAd (request,adUnitId);
	}


	/// <summary>
	/// Shows without checking load state or cooldown; callers are expected to check
	/// isRewardedVideoAdReady and isReadyToShowNextRewardVideo first.
	/// </summary>
	public void showRewardedVideoAd(){
		if (rewardedVideo == null) {
			return;
		}
		rewardedVideo.Show ();
	}

	public bool isRewardedVideoAdReady(){

		if (rewardedVideo == null) {
			return false;
		}

		return rewardedVideo.IsLoaded ();
	}

	#region admob rewardedvideo delegate
	public void HandleRewardedVideoOnAdLoaded(object sender, EventArgs args){
		Debug.Log ("HandleRewardedVideoOnLoaded");
		sendStatString ("received_ad","format","rewarded_video");
		if (OnRewardedVideoAdLoaded != null) {
			OnRewardedVideoAdLoaded (sender, args);
		}
	}

	public void HandleRewardedVideoOnAdOpending(object sender, EventArgs args){
		Debug.Log ("HandleRewardedVideoOnAdOpending");
		sendStatString ("start_ad","format","rewarded_video");
		if (OnRewardedVideoAdOpening != null) {
			OnRewardedVideoAdOpening (sender, args);
		}
	}

	public void HandleRewardedVideoOnAdClosed(object sender, EventArgs args){
		Debug.Log ("HandleRewardedVideoOnAdClosed");
		sendStatString ("end_ad","format","rewarded_video");
		// Reloads at once so a video is ready for the next request.
		loadRewardedVideoAd ();
		if (OnRewardedVideoAdClosed != null) {
			OnRewardedVideoAdClosed (sender, args);
		}
	}

	public void HandleRewardedVideoOnAdLeavingApplication(object sender, EventArgs args){
		Debug.Log ("HandleRewardedVideoOnAdLeavingApplication");
		sendStatString ("click_ad","format","rewarded_video");
		if (OnRewardedVideoAdLeavingApplication != null) {
			OnRewardedVideoAdLeavingApplication (sender, args);
		}
	}

	public void HandleRewardedVideoOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args){
        Debug.Log ("HandleRewardedVideoOnAdFailedToLoad :" + args.Message);
		sendStatString ("failed_ad","format","rewarded_video");
		if (OnRewardedVideoAdFailedToLoad != null) {
            NSAPI_AdFailedToLoadEventArgs myParam = new NSAPI_AdFailedToLoadEventArgs();
	        myParam.Message = args.Message;
            OnRewardedVideoAdFailedToLoad(sender, myParam);
		}

	}

	/// <summary>
	/// Sends the same "start_ad" stat as the opening handler, so both callbacks count as a start.
	/// </summary>
	public void HandleRewardedVideoOnAdStarted(object sender, EventArgs args){
		Debug.Log ("HandleRewardedVideoOnAdStarted");
		sendStatString ("start_ad","format","rewarded_video");
		if (OnRewardedVideoAdStarted != null) {
			OnRewardedVideoAdStarted (sender, args);
		}
	}

	public void HandleRewardedVideoOnAdRewarded(object sender, Reward args){
		string type = args.Type;
		double amount = args.Amount;

		Debug.Log (
			"HandleRewardedVideoOnAdRewarded: User rewarded with: " + amount.ToString () + " " + type);

		sendStatString ("rewarded_ad","format","rewarded_video");

		// The reward time in epoch seconds is what starts the cooldown tested in
		// isReadyToShowNextRewardVideo.
		PlayerPrefs.SetInt ("last_rewarded_video_time", getEpochTime());
		PlayerPrefs.Save ();

		if (OnRewardedVideoAdRewarded != null) {
			NSAPI_RewardEventArgs myParam = new NSAPI_RewardEventArgs();
			myParam.Amount = args.Amount;
			myParam.Type = args.Type;

			OnRewardedVideoAdRewarded (sender, myParam);
		}
	}
	


	#endregion

	private int getLastRewardedVideoTime(){
		return PlayerPrefs.GetInt ("last_rewarded_video_time", 0);
	}

	public bool isReadyToShowNextRewardVideo(){
		int now = getEpochTime ();
		int lastTime = getLastRewardedVideoTime ();
		// Strictly greater: with 4 hours and a reward at 1000, a video is ready only once now
		// passes 15400.
		if ((now - lastTime) > rewarded_video_hours * 60 * 60) {
			return true;
		}
		return false;
	}

	public void showRewardVideoWaitDialog(){
		int lastTime = getLastRewardedVideoTime ();
		int nextTime = lastTime + rewarded_video_hours * 60 * 60;
		int wait = nextTime - getEpochTime ();

		// Integer division drops the remainder: 14399 seconds to wait shows as 239 minutes.
		string msg = "Please wait for " + wait / 60 + " minutes for next video";
		showOkDialog (msg);
	}

	#endregion



	public int getEpochTime(){
		DateTime epochStart = new System.DateTime (1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

		// Seconds since the Unix epoch in UTC; the cast to int drops the fraction.
		int epochTime = (int) ( System.DateTime.UtcNow - epochStart).TotalSeconds;

		return epochTime;
	}


	#region GnuStat

	static string URL ="http://stats.example/stat/stat.php";

	/// <summary>
	/// Collects the device, package and platform fields sent with every post, then logs first run,
	/// first launch of the local day and this launch, and starts a repeating alive ping every 60
	/// seconds after a 60-second delay.
	/// </summary>
	private void initGnuStat(){
		if (GnuStat_initialized) {
			return;
		}
		GnuStat_initialized = true;

		mPackagename = Application.identifier;
		mDeviceId = SystemInfo.deviceUniqueIdentifier;
		if (Application.platform == RuntimePlatform.Android) {
			mChannelId = "android_market";
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			mChannelId = "apple";
		} else {
			mChannelId = "unknow";
		}

		// A stored value other than the marker means first run; the marker is written and saved
		// before the post, so "new" is sent once per install.
		if (PlayerPrefs.GetInt ("first_start") != 101) {

			PlayerPrefs.SetInt ("first_start", 101);
			PlayerPrefs.Save ();

			sendGnuStat("new",string.Empty);
		}

		// The short date string follows the local calendar and culture, so "daily" fires on the
		// first launch of each local day.
		string now_date = DateTime.Now.ToShortDateString();
		if (PlayerPrefs.GetString("date_send") != now_date){
			PlayerPrefs.SetString ("date_send",now_date);
			PlayerPrefs.Save ();
			sendGnuStat("daily",string.Empty);
		}

		sendGnuStat("launch",string.Empty);
		InvokeRepeating("sendGnuAlive", 60f, 60f);


	}

	/// <summary>
	/// The three sendStat variants log to Firebase and also post to the stats server; only the
	/// value reaches the post, as its remark, and the key is left out.
	/// </summary>
	public void sendStat(string event_name){
		FirebaseAnalytics.LogEvent(event_name);
		sendGnuStat (event_name, string.Empty);
	}

	public void sendStatString(string event_name, string key, string value){
		FirebaseAnalytics.LogEvent(event_name,key,value);
		sendGnuStat (event_name,value);
	}

	public void sendStatInt(string event_name, string key, int value){

		FirebaseAnalytics.LogEvent(event_name,key,value);
		sendGnuStat (event_name, value.ToString());
	}
		

	/// <summary>
	/// Each call posts one form with the fields collected at init plus the action and remark, in
	/// its own coroutine, so calls do not wait on each other.
	/// </summary>
	private void sendGnuStat(string action, string remark){
		Debug.Log ("send action " + action);
		WWWForm form = new WWWForm();
		form.AddField("g",quavilix_game_id);
		form.AddField("d",this.mDeviceId);
		form.AddField("r",this.mRegionId);
		form.AddField("h",mChannelId);
		form.AddField("v",mVersion);
		form.AddField("a",action);
		form.AddField("p",this.mPackagename);
		form.AddField("s", this.mShowAd);
		form.AddField("o", SystemInfo.operatingSystem);
		form.AddField("m", remark);

		StartCoroutine(sendGnuStatPost(URL, form));
	}

	/// <summary>
	/// alive_count persists across sessions and feeds the rate-us check, so three minutes of total
	/// play, spread over any number of sessions, passes it.
	/// </summary>
	private void sendGnuAlive(){
		sendGnuStat("alive",string.Empty);


		int alive_count = PlayerPrefs.GetInt ("alive_count", 0);
		alive_count++; 
		PlayerPrefs.SetInt ("alive_count", alive_count);
		PlayerPrefs.Save ();
	}

	private IEnumerator sendGnuStatPost(string _url, WWWForm _wForm)
	{
		WWW postData = new WWW(_url, _wForm);
		// Yielding the WWW suspends the coroutine until the request finishes; the result is only
		// logged, with no retry.
		yield return postData;
		if (postData.error != null) {
			Debug.Log (postData.error);
		} else {
			Debug.Log (postData.text);
		}
	}
	#endregion

	#region utils

	public void openUrl(string url){
		if (!string.IsNullOrEmpty (url)) {
			Application.OpenURL (url);
		}
	}

	public void rateUs(){
		// The market scheme opens the store app directly on Android.
		string url = "market://details?id=" + android_package_name;

		sendStat ("rateus");
		// Marked as rated before the store opens, so the dialog never returns even if the user
		// backs out without rating.
		setRated ();
		openUrl (url);
	}
		

	/// <summary>
	/// Does not quit the app: it shows the rate-us panel when due, else recommended games, which
	/// show only if ready and off cooldown.
	/// </summary>
	public void onExitGame(){
		if (shouldShowRateUsDialog ()) {
			showRateUsDialog ();
		} else {
			showRecommendGames ();
		}
	}


	public void onBackKey(){
		Debug.Log ("onBackKey");
		onExitGame ();
	}


	private void setRated(){
		PlayerPrefs.SetInt ("rated", 1);
		PlayerPrefs.Save ();
	}

	private bool getRated(){
		int rated = PlayerPrefs.GetInt ("rated", 0);
		if (rated == 1) {
			return true;
		} else {
			return false;
		}
	}
	private bool shouldShowRateUsDialog(){

		bool rated = getRated ();
		if (rated) {
			return false;
		}

		int alive = PlayerPrefs.GetInt ("alive_count", 0);
		// More than 2 alive pings, so the third one, about three minutes of play, turns the prompt
		// on for an unrated user.
		if (alive > 2) {
			return true;
		}
		return false;
	}

	public void showMoreGames(){
		sendStat ("showMoreGames");
		string url = "http://ad.example/ad/getMoreGameWeb.php?game_id=" + quavilix_game_id;
		openUrl (url);
	}
		
	public void loadRecommendGames(){
		// Caches at the HomeScreen location, the same one that isRecommendGameReady checks and
		// showRecommendGames shows.
		Chartboost.cacheInterstitial (CBLocation.HomeScreen);
	}

	public bool isRecommendGameReady(){
		
		if (Chartboost.hasInterstitial(CBLocation.HomeScreen) == false) {
			return false;
		}

		int nowsecond = getEpochTime ();
		int lastshowsecond = PlayerPrefs.GetInt("last_show_recommend_time",0);
		// With recommend_min 1, more than 60 seconds must pass since the last show; at 0 it passes
		// at once after the first second.
		if ((nowsecond - lastshowsecond) > recommend_min * 60) {
			return true;
		} else {
			Debug.Log ("last recommend less than "+recommend_min+" minutes");

			return false;
		}
	}

	public void showRecommendGames(){
		// The stat is sent before the readiness check, so it counts requests, including ones that
		// show nothing.
		sendStat ("showRecommend");
		if (isRecommendGameReady ()) {
			Chartboost.showInterstitial (CBLocation.HomeScreen);

			int nowsecond = getEpochTime ();
			// Recording the show time starts the cooldown that isRecommendGameReady enforces.
			PlayerPrefs.SetInt ("last_show_recommend_time", nowsecond);
			PlayerPrefs.Save ();
		}
	}

	public void showRateUsDialog(){
		// The panel is optional, hence the null checks; showOkDialog has none and needs both
		// okDialog and okDialogText set.
		if (rateUsPanel != null) {
			rateUsPanel.SetActive (true);
		}
	}


	public void hideRateUsDialog(){
		if (rateUsPanel != null) {
			rateUsPanel.SetActive (false);
		}
	}

	public void showOkDialog(string msg){
		// Used by showRewardVideoWaitDialog; okDialogConfirm hides it again.
		okDialogText.text = msg;
		okDialog.SetActive (true);
	}

	public void okDialogConfirm(){
		okDialog.SetActive (false);
	}

	#endregion




}
