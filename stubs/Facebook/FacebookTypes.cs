// Stand-in for the Facebook SDK for Unity: the enums the game passes to FB.API and FB.AppRequest,
// and FBSettings (the app's Facebook settings).
namespace Facebook
{
    public enum HttpMethod
    {
        GET
    }

    public enum OGActionType
    {
        Send,
        AskFor
    }
}

public static class FBSettings
{
    /// <summary>The Facebook app id of the build; no Facebook app is set up here.</summary>
    public static string AppId
    {
        get { return string.Empty; }
    }
}
