using RalroRo.Helpers;

/// <summary>
/// Posts through the share methods that the build adds to the Android activity (SocialManager.Functions).
/// </summary>
public class SocialManagerAndroidClient : ISocialManagerFactory
{
    public void PostToTwitter(string postText)
    {
        AndroidHelper.JavaCall(SocialManager.PostToTwitterMethodName, postText);
    }

    public void PostToFacebook(string postText)
    {
        AndroidHelper.JavaCall(SocialManager.PostToFacebookMethodName, postText);
    }
}
