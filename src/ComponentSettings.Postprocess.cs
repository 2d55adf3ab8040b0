/*
 * Supplies Android manifest and project data for one settings member, which the attribute names
 * for a post-processing step. The class holds block marker lines, an archive name and two project
 * property names. It also builds a manifest fragment that declares the Facebook SDK activities and
 * embeds the current app id.
 */
using System;

[PostProcessClass(Type = typeof(RalroRo.Settings.Component.ComponentSettings), InstanceName = "Instance", MemberName = "Facebook", ForceClear = true)]
public static class FacebookAndroid
{
	/// <summary>
	/// Both markers are XML comments indented four spaces, so they can sit as lines inside a
	/// manifest without changing its meaning.
	/// </summary>
	public const string StartString = "    <!-- Facebook Start -->";
	public const string EndString = "    <!-- Facebook End -->";
	public const string InterfaceZip = "Facebook.rar";
	
	public static string[] ProjectProperties = new string[2] { "facebook-android-sdk", "facebook-android-wrapper" };
	
	public static string ManifestEntryBeforeApplication
	{
		get
		{
			// The string is rebuilt on every get, so it always reflects the current
			// FBSettings.AppId. {0} appears twice: as the ApplicationId meta-data value and as the
			// suffix of the content provider authorities. For example, an id of 123 gives
			// "com.facebook.app.FacebookContentProvider123". The pieces are joined without
			// newlines, so the result is one line. Any literal brace added to this text must be
			// doubled for string.Format.
			return string.Format("	<activity android:name=\"com.facebook.unity.FBUnityLoginActivity\" android:configChanges=\"fontScale|keyboard|keyboardHidden|locale|mnc|mcc|navigation|orientation|screenLayout|screenSize|smallestScreenSize|uiMode|touchscreen\" android:theme=\"@android:style/Theme.Translucent.NoTitleBar.Fullscreen\">" +
                "    </activity>" +
                "    <activity android:name=\"com.facebook.unity.FBUnityDialogsActivity\" android:configChanges=\"fontScale|keyboard|keyboardHidden|locale|mnc|mcc|navigation|orientation|screenLayout|screenSize|smallestScreenSize|uiMode|touchscreen\" android:theme=\"@android:style/Theme.Translucent.NoTitleBar.Fullscreen\">" +
                "    </activity>" +
                "    <activity android:name=\"com.facebook.LoginActivity\" android:configChanges=\"keyboardHidden|orientation\" android:theme=\"@android:style/Theme.Translucent.NoTitleBar.Fullscreen\">" +
                "    </activity>" +
                "    <activity android:name=\"com.facebook.unity.FBUnityDeepLinkingActivity\" android:exported=\"true\">" +
                "    </activity>" +
                "    <activity android:name=\"com.facebook.unity.FBUnityGameRequestActivity\" android:exported=\"true\">" +
                "    </activity>" +
               "   <activity android:name=\"com.facebook.unity.FBUnityCreateGameGroupActivity\" android:exported=\"true\">" +
                "    </activity>" +
                "    <activity android:name=\"com.facebook.unity.FBUnityJoinGameGroupActivity\" android:exported=\"true\">" +
                "    </activity>" +
                "    <meta-data android:name=\"com.facebook.sdk.ApplicationId\" android:value=\"{0}\" />" +
                "    <activity android:name=\"com.facebook.FacebookContentProvider\" android:authorities=\"com.facebook.app.FacebookContentProvider{0}\" android:exported=\"true\">" +
                "    </activity>" +
                "    <activity android:name=\"com.facebook.FacebookActivity\" android:configChanges=\"keyboard|keyboardHidden|screenLayout|screenSize|orientation\" android:label=\"@string/app_name\" android:theme=\"@android:style/Theme.Translucent.NoTitleBar\">" +
                "    </activity>", FBSettings.AppId);
		}
	}
}
