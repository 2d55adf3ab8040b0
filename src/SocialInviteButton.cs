/*
 * Button that invites friends when logged in to Facebook and starts a login otherwise, with its
 * label following the login state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialInviteButton : MonoBehaviour
{
    public Text text;

    /// <summary>
    /// Sets the label from the current login state; OnFacebookLogin calls this again so the label
    /// changes after a login.
    /// </summary>
    public void OnEnable()
    {
        if (FacebookManager.IsLoggedIn)
        {
            text.text = "Invite Friends";
        }
        else
        {
            text.text = "Login to Facebook";
        }
    }

    public void OnButton()
    {
        if (FacebookManager.IsLoggedIn)
        {
            FacebookManager.Invite("Come and save the Princess!", 
                (obj) =>
            {
            
            });
        }
        else
        {
            FacebookManager.Login();

            // Removing before adding keeps one handler however many times the button is pressed
            // before the login completes.
            FacebookManager.OnFacebookLogin -= OnFacebookLogin;
            FacebookManager.OnFacebookLogin += OnFacebookLogin;
        }
    }

    void OnFacebookLogin(FBResult obj)
    {
        OnEnable();
    }

    void OnDestroy()
    {
        FacebookManager.OnFacebookLogin -= OnFacebookLogin;
    }

}
