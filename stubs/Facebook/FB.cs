// Stand-in for the Facebook SDK for Unity: the FB calls the game makes (init, login, logout, graph
// API, app requests, canvas payments). Init completes on the next frame. No one is ever signed in
// here: a login, a graph request, an app request or a payment ends, on the next frame, through the
// caller's callback with a result that says it was cancelled or failed.
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public static class FB
{
    const string NotSignedIn = "Not signed in to Facebook";

    static bool isInitialized;

    public static bool IsInitialized
    {
        get { return isInitialized; }
    }

    /// <summary>There is no Facebook account to sign in with here.</summary>
    public static bool IsLoggedIn
    {
        get { return false; }
    }

    /// <summary>The signed-in user's id; empty, as no one is signed in.</summary>
    public static string UserId
    {
        get { return string.Empty; }
    }

    /// <summary>onHideUnity would be told when a Facebook dialog covers the game; none opens here.</summary>
    public static void Init(Action onInitComplete, Action<bool> onHideUnity)
    {
        Debug.Log("FB.Init: Facebook stand-in, no sign-in available");
        NextFrame.Run(() =>
        {
            isInitialized = true;
            if (onInitComplete != null) onInitComplete();
        });
    }

    public static void LogInWithReadPermissions(string scope, Action<FBResult> callback)
    {
        Debug.Log("FB.LogInWithReadPermissions(" + scope + "): cancelled, no Facebook sign-in here");
        Answer(callback, FBResult.Cancelled("Login cancelled: no Facebook sign-in here"));
    }

    public static void LogOut()
    {
        Debug.Log("FB.LogOut: no one was signed in");
    }

    public static void API(string query, HttpMethod method, Action<FBResult> callback)
    {
        Debug.Log("FB.API " + method + " " + query + ": failed, " + NotSignedIn);
        Answer(callback, FBResult.Failed(NotSignedIn));
    }

    /// <summary>
    /// The game declares FacebookDelegate itself (in its own assembly, which a stand-in can't
    /// name), so the callback comes as the Delegate that a FacebookDelegate is.
    /// </summary>
    public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
        int? maxRecipients, string data, string title, Delegate callback)
    {
        Debug.Log("FB.AppRequest \"" + message + "\": cancelled, " + NotSignedIn);
        Answer(callback, FBResult.Cancelled(NotSignedIn));
    }

    public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, IEnumerable<string> excludeIds,
        int? maxRecipients, string data, string title, Delegate callback)
    {
        Debug.Log("FB.AppRequest " + actionType + " " + objectId + " \"" + message + "\": cancelled, " + NotSignedIn);
        Answer(callback, FBResult.Cancelled(NotSignedIn));
    }

    public static class Canvas
    {
        /// <summary>Never paid: the payment fails with an error code, as a declined payment does.</summary>
        public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
            string requestId, string pricePointId, string testCurrency, Delegate callback)
        {
            Debug.Log("FB.Canvas.Pay " + product + " x" + quantity + ": failed, " + NotSignedIn);
            Answer(callback, FBResult.PaymentFailed(product, NotSignedIn));
        }
    }

    static void Answer(Action<FBResult> callback, FBResult result)
    {
        if (callback != null) NextFrame.Run(() => callback(result));
    }

    static void Answer(Delegate callback, FBResult result)
    {
        if (callback != null) NextFrame.Run(() => callback.DynamicInvoke(result));
    }
}
