/*
 * Android AdColony client, plus the text pieces for wiring the SDK into an app. These are manifest
 * activity entries between start and end marker comments, permission names, string resource names
 * and Java snippets for an activity. Show and IsAvailable call Java methods by the names held in
 * AdColony. Those names must match the method names in the ShowAdColonyMethod and
 * IsAdColonyAvailableMethod snippets.
 */
using RalroRo.Attributes;
using RalroRo.Helpers;
using UnityEngine;

namespace RalroRo.Advertise
{
    public class AdColonyAndroidClient : IAdColonyFactory
    {
        public const string StartString = ("    <!-- AdColony Start -->");
        public const string EndString = ("    <!-- AdColony End -->");

        /// <summary>
        /// configChanges lets these activities handle keyboard, orientation and screen size changes
        /// themselves instead of being recreated.
        /// </summary>
        public const string ManifestString = "    <activity android:name=\"com.jirbo.adcolony.AdColonyOverlay\" android:configChanges=\"keyboardHidden|orientation|screenSize\" android:theme=\"@android:style/Theme.Black.NoTitleBar.Fullscreen\" />\n" +
                                             "    <activity android:name=\"com.jirbo.adcolony.AdColonyFullscreen\" android:configChanges=\"keyboardHidden|orientation|screenSize\" android:theme=\"@android:style/Theme.Black.NoTitleBar.Fullscreen\" />\n" +
                                             "    <activity android:name=\"com.jirbo.adcolony.AdColonyBrowser\" android:configChanges=\"keyboardHidden|orientation|screenSize\" android:theme=\"@android:style/Theme.Black.NoTitleBar.Fullscreen\" />";

        /// <summary>
        /// These resource names are the ones CreateMethodInCreate reads through
        /// getText(R.string...).
        /// </summary>
        public const string AppId = "adcolonyAppId";
        public const string ZoneId = "adcolonyZoneId";
        public const string AppStore = "adcolonyAppStore";
        public const string AppStoreValue = "store:google";

        public static string CurrentVersion = "2.0.7";
        public static string[] Permissions = new[] { "android.permission.INTERNET" , "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.ACCESS_NETWORK_STATE", "android.permission.READ_PHONE_STATE" };

        public const string CreateMethodName = "com.RalroRo.AdColonyInterface.Create";
        /// <summary>
        /// Arguments go in the order app store, app id, zone id, after the activity itself.
        /// </summary>
        public const string CreateMethodInCreate = "\t\tcom.RalroRo.AdColonyInterface.Create(this, getText(R.string.adcolonyAppStore).toString(), getText(R.string.adcolonyAppId).toString(), getText(R.string.adcolonyZoneId).toString());";
        public const string ResumeMethodName = "com.RalroRo.AdColonyInterface.Resume";
        /// <summary>
        /// Tab-indented single statements, shaped to sit inside lifecycle method bodies.
        /// </summary>
        public const string ResumeMethodInResume = "\t\tcom.RalroRo.AdColonyInterface.Resume();";
        public const string PauseMethodName = "com.RalroRo.AdColonyInterface.Pause";
        public const string PauseMethodInPause = "\t\tcom.RalroRo.AdColonyInterface.Pause();";

        public const string ShowAdColonyMethod =
@"
	public void ShowAdColony() {
		com.RalroRo.AdColonyInterface.Show();
	}";

        public const string IsAdColonyAvailableMethod =
@"
	public boolean IsAdColonyAvailable() {
		return com.RalroRo.AdColonyInterface.IsAvailable();
	}";
        /// <summary>
        /// Fully qualified calls, unlike AdColony.Functions, which holds the activity method names.
        /// </summary>
        public static string[] Functions = new[] { CreateMethodName, ResumeMethodName, PauseMethodName };

        public void Show()
        {
            AndroidHelper.JavaCall(AdColony.ShowAdColonyMethodName);
        }

        public bool IsAvailable()
        {
            return AndroidHelper.JavaCall<bool>(AdColony.IsAdColonyAvailableMethodName);
        }

        public bool ReceivesCallback()
        {
            // Always true on this client.
            return true;
        }
    }
}
