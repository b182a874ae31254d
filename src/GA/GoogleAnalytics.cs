/*
 * Sends analytics events to native code: on Android through a Java activity class, on iOS through
 * functions linked into the app. On any other platform it does nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace GA
{
	public class GoogleAnalytics 
	{
		private static bool isInitialized = false;

		/// <summary>
		/// The lock makes sure the one-time native Initialize cannot run twice when callers arrive
		/// at the same time.
		/// </summary>
		private static object sync = new object();

		/// <summary>
		/// __Internal binds to symbols statically linked into the iOS build.
		/// </summary>
		[DllImport ("__Internal")]
		private static extern void LogEvent(string eventName, string key, string value);

		[DllImport ("__Internal")]
		private static extern void Initialize();

	
		public static void LogGAEvent(string eventName, string key, string value)
		{
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
                    // Every event constructs a new Java object of the activity class and calls its
                    // LogGAEvent method with the key and value.
                    AndroidJavaObject currentActivity = new AndroidJavaObject("com.dalrirex.pharma.uae.ironcounsellor.ext.UnityPlayerActivity");
                    currentActivity.Call("LogGAEvent", "View", key, value);
					break;
				case RuntimePlatform.IPhonePlayer:
                    lock (sync)
                    {
                        if (!isInitialized)
                        {
                            Initialize();
                            isInitialized = true;
                        }

                        LogEvent(eventName, key, value);
                    }
                    break;
			}
		}
	}
}
