using UnityEngine;
using RalroRo;

/// <summary>
/// Amazon GameCircle android callbacks
/// </summary>
public static class GameCenterAmazon
{
    /// <summary>
    /// The string that marks the start position when lodging the manifest
    /// </summary>
    public const string StartString = "    <!-- GameCenterAmazon Start -->";

    /// <summary>
    /// The string that marks the end position when lodging the manifest
    /// </summary>
    public const string EndString = "    <!-- GameCenterAmazon End -->";

    /// <summary>
    /// The manifest string.
    /// </summary>
    public const string ManifestString = @"    <activity android:name=""com.amazon.ags.html5.overlay.GameCircleUserInterface"" android:theme=""@style/GCOverlay"">
    </activity>
    <activity android:name=""com.amazon.identity.auth.device.authorization.AuthorizationActivity"" android:theme=""@android:style/Theme.NoDisplay"" android:allowTaskReparenting=""true"" android:launchMode=""singleTask"">
      <intent-filter>
        <action android:name=""android.intent.action.VIEW"" />
        <category android:name=""android.intent.category.DEFAULT"" />
        <category android:name=""android.intent.category.BROWSABLE"" />
        <data android:host=""{0}"" android:scheme=""amzn"" />
      </intent-filter>
    </activity>
    <activity android:name=""com.amazon.ags.html5.overlay.GameCircleAlertUserInterface"" android:theme=""@style/GCAlert"">
    </activity>
    <receiver android:name=""com.amazon.identity.auth.device.authorization.PackageIntentReceiver"" android:enabled=""true"">
      <intent-filter>
        <action android:name=""android.intent.action.PACKAGE_INSTALL"" />
        <action android:name=""android.intent.action.PACKAGE_ADDED"" />
        <data android:scheme=""package"" />
      </intent-filter>
    </receiver>";

    /// <summary>
    /// The api key file name.
    /// </summary>
    public const string ApiKeyFileName = "api_key.txt";
}

/// <summary>
/// Screen location of the GameCircle popups.
/// </summary>
public enum GameCirclePopupLocation
{
    /// <summary>
    /// BOTTOM_LEFT is 0, and declaration order fixes each location's integer.
    /// </summary>
    BOTTOM_LEFT,
    BOTTOM_CENTER,
    BOTTOM_RIGHT,
    TOP_LEFT,
    TOP_CENTER,
    TOP_RIGHT
}
