// Stand-in for the Facebook SDK for Unity: the FB calls the game makes (init, login, logout, graph
// API, app requests, canvas payments). Init completes on the next frame, and every answer comes on
// the next frame through the caller's callback. A login signs in the player that GAME_FACEBOOK_PLAYER
// names ("id:name"); unset, it ends cancelled, and so do graph requests and app requests while no one
// is signed in. For the signed-in player the graph answers "me" (its id, and its name when asked) and
// "me/friends" (the friends GAME_FACEBOOK_FRIENDS names, "id:name,id:name"), and an app request goes
// to the friends it names (all of them when it names none, as if all were picked in the dialog).
// Anything else of the graph fails, and a canvas payment always fails.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Facebook;
using UnityEngine;

public static class FB
{
    public const string PlayerVariable = "GAME_FACEBOOK_PLAYER";
    public const string FriendsVariable = "GAME_FACEBOOK_FRIENDS";

    const string NotSignedIn = "Not signed in to Facebook";

    static bool isInitialized;
    static SignedInPlayer player;
    static int requests;

    public static bool IsInitialized
    {
        get { return isInitialized; }
    }

    public static bool IsLoggedIn
    {
        get { return player != null; }
    }

    /// <summary>The signed-in user's id; empty when no one is signed in.</summary>
    public static string UserId
    {
        get { return player != null ? player.Id : string.Empty; }
    }

    /// <summary>onHideUnity would be told when a Facebook dialog covers the game; none opens here.</summary>
    public static void Init(Action onInitComplete, Action<bool> onHideUnity)
    {
        Debug.Log("FB.Init: Facebook stand-in, a login signs in " + PlayerVariable);
        NextFrame.Run(() =>
        {
            isInitialized = true;
            if (onInitComplete != null) onInitComplete();
        });
    }

    public static void LogInWithReadPermissions(string scope, Action<FBResult> callback)
    {
        SignedInPlayer named = SignedInPlayer.Named(PlayerVariable);
        if (named == null)
        {
            Debug.Log("FB.LogInWithReadPermissions(" + scope + "): cancelled, " + PlayerVariable + " names no one");
            Answer(callback, FBResult.Cancelled("Login cancelled: " + PlayerVariable + " names no one"));
            return;
        }
        Debug.Log("FB.LogInWithReadPermissions(" + scope + "): signs in " + named.Id);
        NextFrame.Run(() =>
        {
            player = named;
            if (callback != null) callback(FBResult.Answered(new JsonObject { ["user_id"] = named.Id, ["is_logged_in"] = true }));
        });
    }

    public static void LogOut()
    {
        Debug.Log("FB.LogOut: " + (player != null ? player.Id + " signed out" : "no one was signed in"));
        player = null;
    }

    public static void API(string query, HttpMethod method, Action<FBResult> callback)
    {
        FBResult result = player == null ? FBResult.Failed(NotSignedIn) : Graph(query);
        Debug.Log("FB.API " + method + " " + query + ": " + (result.Error ?? "answered"));
        Answer(callback, result);
    }

    /// <summary>The signed-in player's "me" and "me/friends"; other objects are not found.</summary>
    static FBResult Graph(string query)
    {
        string[] parts = query.Split(new[] { '?' }, 2);
        if (parts[0] == "me/friends")
        {
            var data = new JsonArray();
            foreach (SignedInPlayer friend in SignedInPlayer.AllNamed(FriendsVariable))
                data.Add(new JsonObject { ["id"] = friend.Id, ["name"] = friend.Name });
            return FBResult.Answered(new JsonObject { ["data"] = data });
        }
        if (parts[0] == "me")
        {
            var me = new JsonObject { ["id"] = player.Id };
            string fields = parts.Length > 1 ? parts[1].Split('&').FirstOrDefault(p => p.StartsWith("fields=")) : null;
            if (fields != null && fields.Substring("fields=".Length).Split(',').Contains("name")) me["name"] = player.Name;
            return FBResult.Answered(me);
        }
        return FBResult.Failed("No Facebook object answers " + query + " here");
    }

    /// <summary>
    /// The game declares FacebookDelegate itself (in its own assembly, which a stand-in can't
    /// name), so the callback comes as the Delegate that a FacebookDelegate is.
    /// </summary>
    public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
        int? maxRecipients, string data, string title, Delegate callback)
    {
        Request("\"" + message + "\"", to, excludeIds, maxRecipients, callback);
    }

    public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, IEnumerable<string> excludeIds,
        int? maxRecipients, string data, string title, Delegate callback)
    {
        Request(actionType + " " + objectId + " \"" + message + "\"", to, excludeIds, maxRecipients, callback);
    }

    /// <summary>Sends the request to the given friends, else to every named friend; none to send to cancels it.</summary>
    static void Request(string what, IEnumerable<string> to, IEnumerable<string> excludeIds, int? maxRecipients, Delegate callback)
    {
        List<string> recipients = player == null ? new List<string>()
            : (to ?? SignedInPlayer.AllNamed(FriendsVariable).Select(f => f.Id)).Except(excludeIds ?? new string[0]).ToList();
        if (maxRecipients.HasValue) recipients = recipients.Take(maxRecipients.Value).ToList();
        if (recipients.Count == 0)
        {
            string reason = player == null ? NotSignedIn : "No friends to send it to";
            Debug.Log("FB.AppRequest " + what + ": cancelled, " + reason);
            Answer(callback, FBResult.Cancelled(reason));
            return;
        }
        requests++;
        Debug.Log("FB.AppRequest " + what + ": request " + requests + " sent to " + string.Join(", ", recipients));
        var body = new JsonObject { ["request"] = requests.ToString(), ["to"] = new JsonArray(recipients.Select(id => (JsonNode)id).ToArray()) };
        Answer(callback, FBResult.Answered(body));
    }

    public static class Canvas
    {
        /// <summary>Never paid: the payment fails with an error code, as a declined payment does.</summary>
        public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
            string requestId, string pricePointId, string testCurrency, Delegate callback)
        {
            Debug.Log("FB.Canvas.Pay " + product + " x" + quantity + ": failed, no payment here");
            Answer(callback, FBResult.PaymentFailed(product, "No payment here"));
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
