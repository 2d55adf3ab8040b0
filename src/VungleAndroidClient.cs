/*
 * Drives Vungle ads on Android. The constants carry manifest entries, permissions, and Java call
 * lines and methods that an editor step injects into the Android project. Functions lists the
 * lifecycle calls it places. At run time the instance methods call the injected Java methods by
 * the names Vungle declares.
 */
using RalroRo.Advertise;
using RalroRo.Advertise.Interfaces;
using RalroRo.Helpers;
using UnityEngine;
using RalroRo.Settings;
using RalroRo.Settings.Component;

public class VungleAndroidClient : IVungleFactory
{
    public static string CurrentVersion = "3.0.7";

    //This one is for the automatic editor injection.
    public static string[] Functions = new string[] { CreateMethodName, PauseMethodName, ResumeMethodName };
    
    public static string[] Permissions = new string[] { "android.permission.INTERNET", "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.ACCESS_NETWORK_STATE", "android.permission.ACCESS_WIFI_STATE" };

    /// <summary>
    /// Both are XML comments, so placing them in the manifest does not change how Android reads it.
    /// </summary>
    public const string StartString = "    <!-- Vungle Start -->";
    public const string EndString = "    <!-- Vungle End -->";

    /// <summary>
    /// Declares Vungle's full-screen ad activity, which handles keyboard, orientation and
    /// screen-size changes itself, and a Vungle service that is not exported.
    /// </summary>
    public const string ManifestString = "<activity android:name=\"com.vungle.publisher.FullScreenAdActivity\" android:configChanges=\"keyboardHidden|orientation|screenSize\" android:theme=\"@android:style/Theme.NoTitleBar.Fullscreen\" />" + "\n    <service android:name=\"com.vungle.publisher.VungleService\" android:exported=\"false\" />";

    public const string AppId = "vungleAppId";
    public const string CreateMethodName = "VungleInterface.Create";
    /// <summary>
    /// Passes the activity itself to VungleInterface.Create, while the Pause and Resume lines take
    /// no arguments.
    /// </summary>
    public const string CreateMethodInCreate = "\t\t" + CreateMethodName + "(this);";
    public const string PauseMethodName = "VungleInterface.Pause";
    public const string PauseMethodInPause = "\t\t" + PauseMethodName + "();";
    public const string ResumeMethodName = "VungleInterface.Resume";
    public const string ResumeMethodInResume = "\t\t" + ResumeMethodName + "();";

    public const string ShowVungleMethod = "\n\tpublic void ShowVungle() {\n\t\tVungleInterface.ShowVungle();\n\t}";
    public const string CheckVungleMethod = "\n\tpublic boolean CheckVungle() {\n\t\treturn VungleInterface.CheckVungle();\n\t}";

    public void Show()
    {
        AndroidHelper.JavaCall(Vungle.ShowVungleMethodName);
    }

    public bool IsAvailable()
    {
        return AndroidHelper.JavaCall<bool>(Vungle.CheckVungleMethodName);
    }

    public bool CheckReward()
    {
        return AndroidHelper.JavaCall<bool>(Vungle.CheckVungleRewardMethodName);
    }
}
