using RalroRo.Settings.Component;
using RalroRo.Settings.Servers;

/// <summary>
/// The addresses of the game's server, built from the URL namespace selected in ComponentSettings.
/// </summary>
public static class URLHelper
{
    static URLNamespace Selected
    {
        get { return ComponentSettings.Instance.URLNamespaces[ComponentSettings.Instance.URLNamespaceSelected]; }
    }

    static string BaseURL
    {
        get { return "http://" + Selected.Host + ":" + Selected.Port + "/" + Selected.Name; }
    }

    public static string BaseApiURL
    {
        get { return BaseURL + "/api"; }
    }

    public static string BaseGamesURLWithBundle
    {
        get { return BaseURL + "/games/" + ComponentSettings.Instance.SharedBundleIdentifier; }
    }

    /// <summary>
    /// The product pages of the in-app items; the item's ID is appended.
    /// </summary>
    public static string IAPURL
    {
        get { return BaseGamesURLWithBundle + "/iap/"; }
    }

    public static string SocketIP
    {
        get { return Selected.Host; }
    }

    /// <summary>
    /// Empty when the server has no WebSocket.
    /// </summary>
    public static string SocketPort
    {
        get { return Selected.SocketPort > 0 ? Selected.SocketPort.ToString() : string.Empty; }
    }
}
