/// <summary>
/// Forwards text posts to a fixed SocialManagerAndroidClient instance; Functions lists the two
/// method-name constants.
/// </summary>
public static class SocialManager
{
    public const string PostToTwitterMethodName = "PostToTwitter";
    public const string PostToFacebookMethodName = "PostToFacebook";

    public static string[] Functions = new[] { PostToTwitterMethodName, PostToFacebookMethodName };

    #region PUBLIC
    /// <summary>
    /// Every PostToTwitter and PostToFacebook call goes through this single instance.
    /// </summary>
    private static readonly ISocialManagerFactory factory = new SocialManagerAndroidClient();

    public static void PostToTwitter(string postText)
    {
        factory.PostToTwitter(postText);
    }

    public static void PostToFacebook(string postText)
    {
        factory.PostToFacebook(postText);
    }
    #endregion
}
