public static class BuildTargetHelper
{
    public const string GlobalTarget = "global";
    public const string WebPlayerTarget = "webplayer";
    public const string IPhoneTarget = "iphone";
    public const string AndroidTarget = "android";
    public const string MetroTarget = "metro";
    public const string DummyTarget = "dummy";

    public static string CurrentBuildTarget
    {
#if UNITY_WEBPLAYER
        get { return WebPlayerTarget; }
#elif UNITY_IPHONE
        get { return IPhoneTarget; }
#elif UNITY_ANDROID || UNITY_ANDROID_NEW
        get { return AndroidTarget; }
#elif UNITY_METRO
        get { return MetroTarget; }
#else
        get { return DummyTarget; }
#endif
    }

    public static string GetGlobalBuildTarget
    {
        get { return GlobalTarget; }
    }
}
