using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using RalroRo.Settings.Component;

public static class FacebookManager {

    /* --------- INITIATE EVENTS ---------- */

    /// <summary>
    /// Occurs when on facebook init complete.
    /// </summary>
    public static event Action
            OnFacebookInitComplete = delegate () { };

    /// <summary>
    /// Occurs when on facebook login.
    /// </summary>
    public static event Action<FBResult>
            OnFacebookLogin = delegate (FBResult r) { };

    /// <summary>
    /// Occurs when on facebook logout.
    /// </summary>
    public static event Action 
            OnFacebookLogout = delegate() { };

    /// <summary>
    /// Occurs when on facebook name received.
    /// </summary>
    public static event Action
            OnFacebookNameReceived = delegate () { };

    /// <summary>
    /// Occurs when on facebook email received.
    /// </summary>
    public static event Action<string>
           OnFacebookEmailReceived = delegate (string s) { };

    public class FacebookFriend
    {
        public string ID;
        public string Name;
        public Texture2D Image;
        Sprite sprite;

        public FacebookFriend() {
        }

        public Sprite Sprite {
            get {
                // The sprite is built once, with a centre pivot, the first time it is read after
                // Image is set. Changing Image later does not rebuild it.
                if (sprite == null && Image) {
                    sprite = Sprite.Create(Image, new Rect(0, 0, Image.width, Image.height), new Vector2(0.5f, 0.5f));
                }
                return sprite;
            }
        }
    }

    /// <summary>
    /// Is facebook initialized.
    /// </summary>
    public static bool IsInitialized
    {
        get { return FB.IsInitialized; }
    }

    /// <summary>
    /// Is facebook logged in.
    /// </summary>
    public static bool IsLoggedIn
    {
        get { return FB.IsLoggedIn; }
    }

    /// <summary>
    /// Is logging in?
    /// </summary>
	public static bool IsLoggingIn { get; set; }

	static string currentName = string.Empty;
	/// <summary>
	/// The name of the current user.
	/// </summary>
	public static string CurrentName { get{ return currentName; } set{ currentName = value; } }

	/// <summary>
	/// This is null until OnInitStaticVariables or an email response sets it, while CurrentName
	/// starts as an empty string.
	/// </summary>
	static string currentEmail;
	/// <summary>
	/// The current email of the current user.
	/// </summary>
	public static string CurrentEmail { get{ return currentEmail; } set{ currentEmail = value; } }

	/// <summary>
	/// Gets the scope.
	/// </summary>
    public static string Scope { get { return "public_profile,email" + (ComponentSettings.Instance.FacebookGetFriendsAfterLogin ? ",user_friends" : String.Empty); } }
	public static List<FacebookFriend> Friends;

	/// <summary>
	/// The on facebook login action count.
	/// </summary>
	public static int OnFacebookLoginCount
	{
		get{
			// Each event starts with an empty delegate, so raising it never needs a null check.
			// This count therefore includes that delegate and is 1 when nobody has subscribed.
			return OnFacebookLogin.GetInvocationList().Length;
		}
	}

    /// <summary>
    /// Raises the hide unity event.
    /// </summary>
    /// <param name="param">If set to <c>true</c> param.</param>
    public static void OnHideUnity(bool param) {
    }

    /// <summary>
    /// Init facebook
    /// </summary>
    public static void Init()
    {
        Debug.Log("Facebook Plugin Init Was Called! IsInitialized: " + IsInitialized);
        // Repeated calls after a successful init only log, so OnFacebookInitComplete fires only
        // for the call that actually starts the SDK.
        if (!IsInitialized)
        {
            Debug.Log("Calling FB Init");
            // Name, email and friends are cleared before the SDK starts, so leftover values are
            // not shown as the new user's.
            OnInitStaticVariables();
            FB.Init(()=>{
                Debug.Log("Facebook Plugin Init Ended");
                OnFacebookInitComplete();
            }, OnHideUnity);
            Debug.Log("Calling FB Init End");
        }
        Debug.Log("IsInitialized: " + IsInitialized);
    }

	/// <summary>
	/// Login the user to facebook.
	/// </summary>
	public static void Login()
	{
        Debug.Log("Facebook Plugin Login Was Called: " + FB.IsLoggedIn);
		// This blocks a second login while one is still pending. The flag is cleared only inside
		// the login callback.
		if (IsLoggingIn) {
			return;
		}
        if (!FB.IsLoggedIn)
        {
        	IsLoggingIn = true;
            Debug.Log("Trying to log in");
            FB.LogInWithReadPermissions(Scope, (FBResult result) =>
            {
                Debug.Log("Facebook Plugin Login Ended.  Forwarding actions: " + OnFacebookLoginCount);
				IsLoggingIn = false;
                Debug.Log(result.Error);
                Debug.Log(result.Text);
                // Handlers get the raw result before the name and email fetches start. The warning
                // appears only if the SDK still reports the user as logged out.
                OnFacebookLogin(result);
				OnAfterLogin();
                if (!FB.IsLoggedIn) {
                	// The SDK may give no error text, so a fixed message is shown instead.
                	Warning warning = new Warning(result.Error ?? "Unkown error");
                	warning.AddButton("Close", () => { });
                	WarningGUI.Show(warning);
                }
            });
        }
        else
        {
        	IsLoggingIn = false;
            Debug.Log("Already Logged in. Forwarding actions: " + OnFacebookLoginCount);
            // When the user is already logged in, handlers receive a null result, so every
            // OnFacebookLogin handler must accept null.
            OnFacebookLogin(null);
			OnAfterLogin();
        }
    }

	public static void OnAfterLogin() {
        Debug.Log(FB.UserId + " " + LoginManager.UserId);
        // Profile fields are requested only when the SDK reports a logged-in user, and only for
        // the fields the settings enable.
        if (FB.IsLoggedIn)
		{
            if (ComponentSettings.Instance.FacebookGetNameAfterLogin)
                GetCurrentUserName();
			if (ComponentSettings.Instance.FacebookGetEmailAfterLogin)
				GetCurrentEmail();
		}
    }

	/// <summary>
	/// Logout the user from facebook.
	/// </summary>
	public static void Logout()
	{
        Debug.Log("Facebook Plugin Logout Was Called: " + FB.IsLoggedIn);
        if (FB.IsLoggedIn)
        {
            Debug.Log("Trying to log out");
			FB.LogOut();
            // State is cleared before OnFacebookLogout is raised, so logout handlers already see
            // an empty name and email.
            OnInitStaticVariables();
            OnFacebookLogout();
        }
        else
        {
            Debug.Log("Not Logged in no need to log out. Forwarding actions: " + OnFacebookLoginCount);
        }
    }

	/// <summary>
	/// Inits the static variables.
	/// </summary>
    public static void OnInitStaticVariables()
    {
        CurrentEmail = string.Empty;
        CurrentName = string.Empty;
        // Friends stays null until GetFriends has completed once.
        if (Friends != null) Friends.Clear();
    }

	/// <summary>
	/// Gets the name of the current user.
	/// </summary>
	public static void GetCurrentUserName()
	{
		FB.API("me?fields=name", HttpMethod.GET, (FBResult result) =>
		{
			var dict = (Dictionary<string, object>)Json.Deserialize(result.Text);
			object val;
			// If the name field is missing, the name becomes an empty string.
			// OnFacebookNameReceived fires either way.
			CurrentName = dict.TryGetValue("name", out val) ? (string)val : string.Empty;
			OnFacebookNameReceived();
		});
	}

    /// <summary>
    /// Gets the gender of the current user.
    /// </summary>
    public static void GetCurrentUserGender(Action<string> callback) {
        FB.API("me?fields=gender", HttpMethod.GET, (FBResult result) => {
            var dict = (Dictionary<string, object>)Json.Deserialize(result.Text);
            object val;
            callback(dict.TryGetValue("gender", out val) ? (string)val : string.Empty);
        });
    }

	/// <summary>
	/// Gets the current user's email.
	/// </summary>
	public static void GetCurrentEmail()
	{
		FB.API("me?fields=email", HttpMethod.GET, (FBResult result) =>
		{
			var dict = (Dictionary<string, object>)Json.Deserialize(result.Text);
			object val;
			// If the email field is missing, for example because the email permission was not
			// granted, the email becomes an empty string. OnFacebookEmailReceived still fires with
			// it.
			CurrentEmail = dict.TryGetValue("email", out val) ? (string)val : string.Empty;
			OnFacebookEmailReceived(CurrentEmail);
		});
	}

    /// <summary>
    /// Gets the friends of the current user (needs user_friends scope at login).
    /// </summary>
    public static void GetFriends(bool needPicture = true, Action OnFinish = null) {
        // The friends request depends on user_friends, which Scope includes only when
        // FacebookGetFriendsAfterLogin is on.
        if (FB.IsLoggedIn) {
            FB.API("me/friends", HttpMethod.GET, (FBResult result) => {
                var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
                // The response should contain a "data" array. If it is missing, an empty list is
                // used instead.
                object dataVal;
                var friendsList = (dict != null && dict.TryGetValue("data", out dataVal) ? dataVal as List<object> : null) ?? new List<object>();
                // A new list replaces Friends on each response. Code that kept the old reference
                // keeps seeing the old entries.
                Friends = new List<FacebookFriend>();
                for (int i = 0, length = friendsList.Count; i < length; i++) {
                    var currentFriend = (Dictionary<string, object>)friendsList[i];
                    Friends.Add(new FacebookFriend() { ID = (string)currentFriend["id"], Name = (string)currentFriend["name"] });
                }
                if (needPicture) {
                    for (int i = 0, length = Friends.Count; i < length; i++) {
                        // The loop variable is shared across iterations, so each callback needs
                        // its own copy of the index. Without it, every callback would see the
                        // final value of i.
                        var index = i;
                        // One request goes out per friend, and responses may arrive in any order.
                        // When a request fails, that friend's Image stays null, so its Sprite
                        // stays null too.
                        NetworkController.GET("https://graph.facebook.com/" + Friends[index].ID + "/picture?type=large", (bool connectionSuccess, WWW www) => {
                            if (connectionSuccess) {
                                Friends[index].Image = www.texture;
                                Debug.Log(Friends[index].Name + " image done!");
                            }
                            // OnFinish runs once per picture response, whether it succeeded or
                            // not, and once more after the list is built. With 3 friends and
                            // pictures requested it fires 4 times, and the first call comes before
                            // any image has arrived.
                            if (OnFinish != null) OnFinish();
                        });
                    }
                }
                if (OnFinish != null) OnFinish();
            });
        }
        else {
            Debug.LogError("GetFriends: Not logged in yet.");
        }
    }

    /// <summary>
    /// Pay a product
    /// </summary>
    /// <param name="productID">Product to Pay</param>
    /// <param name="buyResultDelegate">FbdelegateResults.</param>
    public static void Pay(string productID, FacebookDelegate buyResultDelegate = null) {
        FacebookDelegate callback = buyResultDelegate;
        // The purchase always uses the "purchaseitem" action with a quantity of 1. The caller's
        // delegate, which may be null, receives the result.
        FB.Canvas.Pay(productID, "purchaseitem", 1, null, null, null, null, null, callback);
    }

    /// <summary>
    /// Invite friends to install the app
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="callback">FbdelegateResults.</param>
    public static void Invite(string message, FacebookDelegate callback = null){
        FB.AppRequest(message, null, null, null, null, null, null, callback);
    }

    /// <summary>
    /// Invite friends to install the app
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="maxRecepient">Maximum number of recipients.</param>
    /// <param name="callback">FbdelegateResults.</param>
    public static void Invite(string message, int? maxRecepient, FacebookDelegate callback = null) {
        FB.AppRequest(message, null, null, null, maxRecepient, null, null, callback);
    }

    /// <summary>
    /// Invite friends to install the app
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="maxRecepient">Maximum number of recipients.</param>
    /// <param name="title">Title.</param>
    /// <param name="callback">FbdelegateResults.</param>
    public static void Invite(string message, int? maxRecepient = null,string title = "", FacebookDelegate callback = null) {
        FB.AppRequest(message, null, null, null, maxRecepient, null, title, callback);
    }

    /// <summary>
    /// Invite friends to install the app
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="maxRecepient">Maximum number of recipients.</param>
    /// <param name="data">Extra data.</param>
    /// <param name="title">Title.</param>
    /// <param name="callback">FbdelegateResults.</param>
    public static void Invite(string message, int? maxRecepient = null, string title = "", string data = "", FacebookDelegate callback = null) {
        FB.AppRequest(message, null, null, null, maxRecepient, data, title, callback);
    }

    /// <summary>
    /// Ask for help
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="objectId">Object identifier.</param>
    /// <param name="maxRecepient">Max recepient.</param>
    /// <param name="callback">FbdelegateResults.</param>
    public static void AskFor(string message, string objectID, int? maxRecepient, FacebookDelegate callback = null) {
        // These requests carry an AskFor action tied to objectID. The Invite overloads send no
        // action or object.
        FB.AppRequest(message, OGActionType.AskFor, objectID, null, null, maxRecepient, null, null, callback);
    }

    /// <summary>
    /// Ask for help
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="objectId">Object identifier.</param>
    /// <param name="maxRecepient">Max recepient.</param>
    /// <param name="data">Extra data.</param>
    /// <param name="callback">FbdelegateResults.</param>
    public static void AskFor(string message, string objectID, int? maxRecepient, string data, FacebookDelegate callback = null) {
        FB.AppRequest(message, OGActionType.AskFor, objectID, null, null, maxRecepient, data, null, callback);
    }

    /// <summary>
    /// Ask for help
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="objectId">Object identifier.</param>
    /// <param name="maxRecepient">Maximum of recepients</param>
    /// <param name="data">Extra data.</param>
    /// <param name="title">Title.</param> 
    /// <param name="callback">FbdelegateResults.</param>
    public static void AskFor(string message, string objectID, int? maxRecepient = null, string data = "", string title = "", FacebookDelegate callback = null) {
        FB.AppRequest(message, OGActionType.AskFor, objectID, null, null, maxRecepient, data, title, callback);
    }

    /// <summary>
    /// Send a gift/life
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="objectId">Object identifier.</param>
    /// <param name="maxRecepient">Max recepient.</param>
    /// <param name="callback">FbdelegateResults.</param>
    public static void Send(string message, string objectID, int? maxRecepient, FacebookDelegate callback = null) {
        FB.AppRequest(message, OGActionType.Send, objectID, null, null, maxRecepient, null, null, callback);
    }

    /// <summary>
    /// Send a gift/life
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="objectId">Object identifier.</param>
    /// <param name="maxRecepient">Max recepient.</param>
    /// <param name="data">Extra data.</param>
    /// <param name="callback">FbdelegateResults.</param>
    public static void Send(string message, string objectID, int? maxRecepient, string data, FacebookDelegate callback = null) {
        FB.AppRequest(message, OGActionType.Send, objectID, null, null, maxRecepient, data, null, callback);
    }

    /// <summary>
    /// Send the specified message, objectId, maxRecepient, data, title and callback.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="objectID">Object I.</param>
    /// <param name="maxRecepient">Max recepient.</param>
    /// <param name="data">Extra data.</param>
    /// <param name="title">Title.</param>
    /// <param name="callback">FbdelegateResults.</param>
    public static void Send(string message, string objectID, int? maxRecepient = null, string data = "", string title = "", FacebookDelegate callback = null) {
        FB.AppRequest(message, OGActionType.Send, objectID, null, null, maxRecepient, data, title, callback);
    }

    public enum ShareActionEnum {
        send = 0,
        askfor = 1,
        turn = 2
    }
}
