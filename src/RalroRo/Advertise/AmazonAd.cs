/*
 * Wraps a Java class, com.RalroRo.AmazonAdInterface, for Amazon banner ads and also holds the
 * build-time text for the manifest and activity. Static methods create, show, hide and request
 * banners through one cached AndroidJavaClass. The instance sets itself up in Awake by sending its
 * GameObject's name to Java. It then receives single-string callbacks such as OnAdLoaded and turns
 * each one into a static C# event. Because of that, Awake must run before any callbacks can
 * arrive.
 */
using System;
using UnityEngine;

namespace RalroRo.Advertise
{
	public class AmazonAd : MonoBehaviour
	{
		#region Plists

		/// <summary>
		/// These are string resource names. AmazonAppId is read by the Create line and
		/// AmazonAdActive by the GetAmazonAdActive Java method.
		/// </summary>
		public const string AmazonAppId = "AmazonAppId";
		public const string AmazonAdActive = "AmazonAdActive";

		#endregion

		#region Constants

		public const string StartString = "    <!-- Amazon Start -->";
		public const string EndString = "    <!-- Amazon End -->";
		public const string ManifestString = "    <activity android:name=\"com.amazon.device.ads.AdActivity\" android:configChanges=\"keyboardHidden|orientation|screenSize\"/>";
		public const string CreateMethodName = "com.RalroRo.AmazonAdInterface.Create";
		/// <summary>
		/// Passes the activity, the app id read from the AmazonAppId string resource, and the close
		/// drawable.
		/// </summary>
		public const string CreateMethodInCreate = @"		com.RalroRo.AmazonAdInterface.Create(this, getText(R.string.AmazonAppId).toString(), R.drawable.close_x);";
		public const string StopMethodName = "com.RalroRo.AmazonAdInterface.Stop";
		public const string StopMethodInStop = @"		com.RalroRo.AmazonAdInterface.Stop();";
		public const string DestroyMethodName = "com.RalroRo.AmazonAdInterface.Destroy";
		public const string DestroyMethodInDestroy = @"		com.RalroRo.AmazonAdInterface.Destroy();";
		public const string GetAmazonAdActiveMethodName = "GetAmazonAdActive";
		public const string GetAmazonAdActiveMethod = @"
	public boolean GetAmazonAdActive() {
        return Boolean.parseBoolean(getText(R.string.AmazonAdActive).toString());
    }";

		#endregion

		#region Fields

		public static string[] Permissions = new string[] { "android.permission.INTERNET",
			"android.permission.ACCESS_FINE_LOCATION",
			"android.permission.ACCESS_COARSE_LOCATION",
			"android.permission.ACCESS_NETWORK_STATE",
			"android.permission.ACCESS_WIFI_STATE" };
		public static string[] Functions = new string[] { GetAmazonAdActiveMethodName };
		public const float RepeatTime = 5f;
		private const string AmazonJavaClass = "com.RalroRo.AmazonAdInterface";

		/// <summary>
		/// Created on first use by the Amazon property and then shared by every static call.
		/// </summary>
		private static AndroidJavaClass amazonJava;

		public static bool EnableLogging = false;

		#endregion

		public static bool GetAmazonAdActive ()
		{
			return RalroRo.Helpers.AndroidHelper.JavaCall<bool> (GetAmazonAdActiveMethodName);
		}

		private void Awake ()
		{
			// The Java class is given this object's name, and the callback methods below each take
			// one string. Renaming the GameObject after Awake would leave Java holding the old
			// name.
			SetCallbackHandlerName (gameObject.name);
			// Keeps the object across scene loads, so the name registered with Java stays valid.
			DontDestroyOnLoad (this);
		}

		private static AndroidJavaClass Amazon {
			get {
				if (amazonJava == null) {
					amazonJava = new AndroidJavaClass (AmazonJavaClass);
					if (amazonJava == null) {
						throw new MissingReferenceException (string.Format ("Amazon failed to load {0} class", AmazonJavaClass));
					}
				}

				return amazonJava;
			}
		}

		/// <summary>
		/// The enum default is cast to int because the Java call receives an int.
		/// </summary>
		public static void CreateBannerView (int layoutPosition = (int)LayoutPosition.BOTTOM_CENTER)
		{
			Amazon.CallStatic ("CreateBannerView", layoutPosition);
		}

		public static void SetCallbackHandlerName (string callbackHandlerName)
		{
			Amazon.CallStatic ("SetCallbackHandlerName", callbackHandlerName);
		}

		public static void HideBannerView ()
		{
			// Logging is off by default, since EnableLogging starts false.
			if (EnableLogging) {
				Debug.Log ("Amazon HideBannerView");
			}

			Amazon.CallStatic ("HideBannerView");
		}

		public static void ShowBannerView ()
		{
			if (EnableLogging) {
				Debug.Log ("Amazon ShowBannerView");
			}

			Amazon.CallStatic ("ShowBannerView");
		}

		public static void RequestBannerAd ()
		{
			if (EnableLogging) {
				Debug.Log ("Amazon RequestBannerAd");
			}

			Amazon.CallStatic ("RequestBannerAd");
		}

		/// <summary>
		/// Each event starts with an empty delegate, so raising it with no subscribers does not
		/// throw NullReferenceException.
		/// </summary>
		public static event Action ReceivedAd = delegate {
		};

		/// <summary>
		/// The string argument is ignored, and the event is raised for all subscribers.
		/// </summary>
		public void OnAdLoaded (string unusedMessage)
		{
			if (EnableLogging) {
				Debug.Log ("Amazon OnAdLoaded");
			}

			ReceivedAd ();
		}

		public static event Action<string> FailedToReceiveAd = delegate {
		};

		public void OnAdFailedToLoad (string message)
		{
			if (EnableLogging) {
				Debug.Log ("Amazon OnAdFailedToLoad");
			}

			// The failure text from Java is passed on unchanged.
			FailedToReceiveAd (message);
		}

		public static event Action ExpandedOverlay = delegate {
		};

		public void OnAdExpanded (string unusedMessage)
		{
			if (EnableLogging) {
				Debug.Log ("Amazon OnAdExpanded");
			}

			// An expanded ad raises ExpandedOverlay.
			ExpandedOverlay ();
		}

		public static event Action CollapsedOverlay = delegate {
		};

		public void OnAdCollapsed (string unusedMessage)
		{
			if (EnableLogging) {
				Debug.Log ("Amazon OnAdCollapsed");
			}

			// A collapsed ad raises CollapsedOverlay.
			CollapsedOverlay ();
		}

		public static event Action DismissedOverlay = delegate {
		};

		public void OnAdDismissed (string unusedMessage)
		{
			if (EnableLogging) {
				Debug.Log ("Amazon OnAdDismissed");
			}

			// A dismissed ad raises DismissedOverlay.
			DismissedOverlay ();
		}
	}
}
