/*
 * Holds the manifest markers, archive name, permission list and project properties needed to add
 * Chartboost to an Android build. Unlike the AdMob class, it declares no run-time calls.
 */
using System;
using UnityEngine;

#region Used Classes
using RalroRo.Settings.Platform;
using RalroRo.Helpers;
#endregion

#region Static ChartboostAndroidClient
[ PostProcessClass(Type = typeof(PlatformSettings), InstanceName = "Instance", MemberName = "Chartboost" ) ]
public class ChartboostAndroidClient {
	#region Constants
	public const string StartString = "    <!-- Chartboost Start -->";
	public const string EndString = "    <!-- Chartboost End -->";
	#endregion
	#region Fields
	public const bool RequestGooglePlayServicesVersion = true;
	public const string InterfaceZip = "Chartboost.rar";

	public static string[] Permissions = new string[] { "android.permission.INTERNET",
		"android.permission.WRITE_EXTERNAL_STORAGE",
		"android.permission.ACCESS_NETWORK_STATE",
		"android.permission.ACCESS_WIFI_STATE" };

	/// <summary>
	/// Because the constant is true, this is a one-element array. If the constant were set to
	/// false, the field would be null rather than empty.
	/// </summary>
	public static string[] ProjectProperties = RequestGooglePlayServicesVersion ? new string[] { "google-play-services_lib" } : null;
	#endregion
}
#endregion
