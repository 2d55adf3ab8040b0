/*
 * Holds the text pieces and lists for wiring AdMob into an Android build: manifest marker comments
 * and entries, string resource names, Java method source, and one-line calls for the activity's
 * onCreate, onStop and onDestroy. It also holds the permission and project property lists. At run
 * time, GetAdMobId and GetAdMobActive call the Java methods, whose source is kept here, by the
 * names in GetAdMobIdMethodName and GetAdMobActiveMethodName. Those Java methods read
 * R.string.admobId and R.string.admobActive, so the resource names in the Strings constants and
 * the Java text must stay in step.
 */
using UnityEngine;
using RalroRo.Helpers;
using RalroRo.Settings.Platform;

#region Used Classes
using RalroRo.Settings.Platform;
#endregion
#region Static AdMobAndroidClient
/// <summary>
/// The attribute names the PlatformSettings type, its Instance member and its AdMob member.
/// </summary>
[ PostProcessClass(Type = typeof(PlatformSettings), InstanceName = "Instance", MemberName = "AdMob" ) ]
public static class AdMobAndroidClient {

	#region Constants
	public const string InterfaceFile = "AdMobAdInterface.java";
	
	#region Manifest
	/// <summary>
	/// Both markers are XML comments indented four spaces, so they leave the manifest's meaning
	/// unchanged.
	/// </summary>
	public const string StartString = "    <!-- AdMob Start -->";
	public const string EndString = "    <!-- AdMob End -->";
	/// <summary>
	/// Verbatim string: each doubled quote becomes one quote, giving a Play services version
	/// meta-data tag and the AdActivity declaration.
	/// </summary>
	public const string ManifestEntryBeforeApplication = @"    <meta-data android:name=""com.google.android.gms.version"" android:value=""@integer/google_play_services_version"" />
    <activity android:name=""com.google.android.gms.ads.AdActivity"" android:configChanges=""keyboard|keyboardHidden|orientation|screenLayout|uiMode|screenSize|smallestScreenSize"" />";
	#endregion

	#region Strings
	/// <summary>
	/// The value "admobId" must match R.string.admobId in the Java text of
	/// GetAdMobIdMethodImplementation.
	/// </summary>
	[ ObjectParam( Location = "PlatformSettings", Value = "AdMobId" ) ]
	public const string StringsEntryAdMobId = "admobId";
	/// <summary>
	/// The Java side uses Boolean.parseBoolean, which yields true only for "true" in any letter
	/// case; any other text reads as false.
	/// </summary>
	[ ObjectParam( Value = "true" ) ]
	public const string StringsEntryAdMobActive = "admobActive";
	#endregion
	#region Methods
	public const string GetAdMobIdMethodName = "GetAdMobId";
	/// <summary>
	/// The Java text opens with a line break, so it begins on a fresh line wherever it is placed.
	/// </summary>
	public const string GetAdMobIdMethodImplementation = @"
	public String GetAdMobId() {
        return getText(R.string.admobId).toString();
    }";
	public const string GetAdMobActiveMethodName = "GetAdMobActive";
	public const string GetAdMobActiveMethodImplementation = @"
	public boolean GetAdMobActive() {
        return Boolean.parseBoolean(getText(R.string.admobActive).toString());
    }";
	#endregion
	#region onCreate
	/// <summary>
	/// The name equals the call's own text, and the implementation adds two leading tabs plus the
	/// arguments this and R.drawable.close_x.
	/// </summary>
	public const string onCreateMethodName = "com.RalroRo.AdMobAdInterface.Create";
	public const string onCreateMethodImplementation = @"		com.RalroRo.AdMobAdInterface.Create(this, R.drawable.close_x);";
	#endregion
	#region onStop
	public const string onStopMethodName = "com.RalroRo.AdMobAdInterface.Stop";
	public const string onStopMethodImplementation = @"		com.RalroRo.AdMobAdInterface.Stop();";
	#endregion
	#region onDestroy
	public const string onDestroyMethodName = "com.RalroRo.AdMobAdInterface.Destroy";
	public const string onDestroyMethodImplementation = @"		com.RalroRo.AdMobAdInterface.Destroy();";
	#endregion
	#endregion

	#region Fields
	/// <summary>
	/// Holds exactly the names of the two Java methods whose source is above.
	/// </summary>
	public static string[] Functions = new string[] { GetAdMobIdMethodName, GetAdMobActiveMethodName };
	
	public static string[] Permissions = new string[] { "android.permission.INTERNET"
                                 		   , "android.permission.ACCESS_NETWORK_STATE"
                                   		};
    public static string[] ProjectProperties = new string[] { "google-play-services_lib" };
	#endregion

	#region Methods
	public static string GetAdMobId() {
        // The name passed must match the Java method name, and the Java method returns a String.
        return AndroidHelper.JavaCall<string>(GetAdMobIdMethodName);
    }
    /// <summary>
    /// The Java method returns a boolean parsed from the admobActive string resource.
    /// </summary>
    public static bool GetAdMobActive() {
        return AndroidHelper.JavaCall<bool>(GetAdMobActiveMethodName);
    }
    #endregion
}
#endregion
