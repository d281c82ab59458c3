// Stand-in for the Chartboost SDK (ChartboostSDK): no ad network is reached. An interstitial cached
// at a location is ready there from then on; showing it prints a line.
using System;
using System.Collections.Generic;

namespace ChartboostSDK {

	public class CBLocation {
		public static readonly CBLocation HomeScreen = new CBLocation ("Home Screen");
		readonly string name;

		CBLocation (string name){
			this.name = name;
		}

		public override string ToString (){
			return name;
		}
	}

	public static class Chartboost {
		static readonly HashSet<CBLocation> cached = new HashSet<CBLocation> ();

		public static void cacheInterstitial (CBLocation location){
			cached.Add (location);
			Console.WriteLine ("Chartboost interstitial cached at " + location);
		}

		public static bool hasInterstitial (CBLocation location){
			return cached.Contains (location);
		}

		public static void showInterstitial (CBLocation location){
			Console.WriteLine ("Chartboost interstitial shown at " + location);
		}
	}
}
