// Stand-in for Firebase Analytics (Firebase.Analytics): nothing is sent; each event prints a line.
using System;

namespace Firebase.Analytics {

	public static class FirebaseAnalytics {
		public static void LogEvent (string name){
			Console.WriteLine ("Firebase " + name);
		}

		public static void LogEvent (string name, string parameterName, string parameterValue){
			Console.WriteLine ("Firebase " + name + " " + parameterName + "=" + parameterValue);
		}

		public static void LogEvent (string name, string parameterName, long parameterValue){
			Console.WriteLine ("Firebase " + name + " " + parameterName + "=" + parameterValue);
		}
	}
}
