/// <summary>
/// Posts a text message to Twitter or to Facebook through a platform implementation.
/// </summary>
public interface ISocialManagerFactory
{
    void PostToTwitter(string postText);
    void PostToFacebook(string postText);
}
