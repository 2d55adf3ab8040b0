/*
 * Static client that sends requests over one shared socket connection. Each request is a one-byte
 * method-ID header plus UTF-8 or raw parameter arrays, wrapped in a WSMessage together with its
 * callback and OnMessageFinish. Requests wait in a queue, and SendMessage sends them one at a
 * time, opening the connection first if needed. Socket errors and closes report ServerError to the
 * message in flight and move the queue on. The Coroutine variants wrap a request in Enumerator, so
 * a caller can yield until the callback fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using WebSocketSharp;
/// <summary>
/// The method ID is defined in the Server's language as the name of the method and this ID defines the method method
/// we want to invoke.
/// </summary>
public static class WebSocketController
{
    public const byte MethodIdClassBackup = 1;
    public const byte MethodIdSetUserName = 5;
    /// <summary>
    /// MethodIdLogin is also the header byte for SendIDsCheck and SendIDsCheckCoroutine.
    /// </summary>
    public const byte MethodIdLogin = 6;
    public const byte MethodIdRestore = 2;
    public const byte MethodIdMerge = 3;
    public const byte MethodIdGetProviders = 7;


    public static string WSUrl
    {
        get { return URLHelper.SocketIP; }
    }

    public static string WSPort
    {
        get { return URLHelper.SocketPort; }
    }

    /// <summary>
    /// Null means there is no usable connection; the error and close handlers set it back to null.
    /// </summary>
    private static WebSocket ws;
    /// <summary>
    /// The one message in flight; null means idle, and SendMessage dequeues only then.
    /// </summary>
    private static WSMessage currentMessage;
    private static bool messageSent = false;
    /// <summary>
    /// True while ConnectionCoroutine waits. During that time the error and close handlers leave
    /// the failure to the coroutine, so the message is not finished twice.
    /// </summary>
    private static bool connecting = false;

    static Queue<WSMessage> eventQueue = new Queue<WSMessage>();
    static System.Text.Encoding encoder = System.Text.Encoding.UTF8;

    public static void Send(Action<WSCallback> callback, byte[] header, params byte[][] par)
    {
        // The WSMessage gets OnMessageFinish so it can report completion. SendMessage sends it at
        // once only if no other message is in flight.
        eventQueue.Enqueue(new WSMessage(callback,OnMessageFinish, header, par));
        SendMessage();


    }

    public static void SendClassBackup(Action<WSCallback> callback, string userID, byte serializationType, string className, byte[] classData, string time)
    {
        // Parameter order: user ID, one serialization-type byte, class name, raw class data, then
        // the time, with the strings encoded as UTF-8.
        Send(callback, new byte[] { WebSocketController.MethodIdClassBackup },
            encoder.GetBytes(userID),
            new byte[] { serializationType },
            encoder.GetBytes(className),
            classData,
            encoder.GetBytes(time));
    }

    public static Coroutine SendLoginCoroutine(Action<WSCallback> callback, List<LoginEntry> entries)
    {
        // Each entry adds its provider and then its ID. For example, entries (A, 1) and (B, 2)
        // become four arrays in the order A, 1, B, 2.
        List<byte[]> providers = new List<byte[]>();
        foreach (var entry in entries)
        {
            providers.Add(encoder.GetBytes(entry.Provider));
            providers.Add(encoder.GetBytes(entry.ID));
        }

        return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(Enumerator(callback, WebSocketController.MethodIdLogin, providers.ToArray()));
    }

    /// <summary>
    /// Event based callback that relies on a bool that remains false untill we receive the callback.
    /// The caller must set a listener using callback function
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="callId"></param>
    /// <param name="list"></param>
    /// <returns></returns>
    public static IEnumerator Enumerator(Action<WSCallback> callback, byte callId, params byte[][] list)
    {
        bool finish = false;
        // Combining creates a new delegate that runs the caller's callback first and then sets the
        // flag. If callback is null, only the flag setter remains.
        callback += (z => finish = true);

        Send(callback, new byte[] { callId }, list);

        // Ends in the frame after the callback fires. If no callback ever arrives, it keeps
        // yielding.
        while (!finish)
        {
            yield return null;
        }
    }

    /// Send username to update user table
    public static void SendUserName(Action<WSCallback> callback, string username)
    {
        Send(callback, new byte[] { WebSocketController.MethodIdSetUserName }, encoder.GetBytes(username));
    }

    public static void Connect(Action onFinish)
    {
        RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(ConnectionCoroutine(onFinish));
    }

    public static void Close()
    {
        if (ws != null)
        {
            ws.Close();
        }
    }

    private static void OnSocketMessage(object sender, MessageEventArgs e)
    {
        // Every incoming frame goes to whichever message is currently in flight.
        currentMessage.OnMessage(sender, e);
    }

    private static void OnSocketError(object sender, ErrorEventArgs e)
    {
        Debug.Log("Socket Error: " + e.Message + "\n" + e.Exception);
        if (currentMessage != null && currentMessage.OnCallbackReceived != null)
        {
            currentMessage.OnCallbackReceived(new WSCallback(WSResponseCodeEnum.ServerError, null));
        }
        ws = null;
        // When no connect is in progress, finishing the message is queued through
        // CoroutineHandler.AsyncToSyncInvoke rather than called from the socket event.
        if (!connecting && currentMessage != null)
        {
            CoroutineHandler.AsyncToSyncInvoke(() => OnMessageFinish(true, "socket error"));
        }
    }

    private static void OnSocketClose(object sender, CloseEventArgs e)
    {
        Debug.Log("Socket Closed: " + e.Code + " " + e.Reason);
        // A close from an older socket, already replaced by a new connection, must not null out
        // the current one.
        if (sender != ws)
        {
            return;
        }
        ws = null;
        if (!connecting && currentMessage != null)
        {
            if (currentMessage.OnCallbackReceived != null)
            {
                currentMessage.OnCallbackReceived(new WSCallback(WSResponseCodeEnum.ServerError, null));
            }
            CoroutineHandler.AsyncToSyncInvoke(() => OnMessageFinish(true, "socket closed"));
        }
    }

    private static void OnSocketOpen(object sender, EventArgs e)
    {
        Debug.Log("Socket Opened");
    }


    private static void OnMessageFinish(bool error, string errorMessage)
    {
        if (error)
        {
            Debug.Log("Error message received: " + errorMessage);
        }
        // Clearing the current message before SendMessage is what lets the next queued message
        // start.
        currentMessage = null;
        SendMessage();
    }

    private static void SendMessage()
    {
        if (eventQueue.Count > 0 && currentMessage == null)
        {
            currentMessage = eventQueue.Dequeue();
            if (ws == null || !ws.IsAlive)
            {
                // The lambda reads currentMessage and ws when the connection completes.
                Connect(() => currentMessage.Send(ws));
            }
            else
            {
                currentMessage.Send(ws);
            }
        }

    }

    private static IEnumerator ConnectionCoroutine(Action onFinish)
    {
        // Set before the socket exists, so that error events raised during Connect leave the
        // failure to this coroutine.
        connecting = true;
        ws = new WebSocket("ws://" + WSUrl + ":" + WSPort);
        ws.OnMessage += OnSocketMessage;
        ws.OnError += OnSocketError;
        ws.OnClose += OnSocketClose;
        ws.OnOpen += OnSocketOpen;
        // The package's ConnectAsync and SendAsync start through delegate BeginInvoke, which .NET
        // does not support: connect and send in order on the calling thread.
        ws.Connect();

        // Yields each frame until the socket is alive, or until an error or close handler has
        // nulled ws.
        while (ws != null && !ws.IsAlive)
        {
            yield return null;
        }
        // Cleared before the check below, so that events arriving after this point finish the
        // message themselves.
        connecting = false;

        // A null ws means an error or close happened while connecting. The message gets
        // ServerError and the queue moves on.
        if (ws == null)
        {
            if (currentMessage != null && currentMessage.OnCallbackReceived != null)
            {
                Debug.Log("connection failed");
                currentMessage.OnCallbackReceived(new WSCallback(WSResponseCodeEnum.ServerError, null));
            }
            OnMessageFinish(true, "socket error");
        }
        else
        {
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }



    /// <summary>
    /// Called to restore data from Backup
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="provider"></param>
    /// <param name="providerId"></param>
    /// <param name="className"></param>
    public static void SendClassRestore(Action<WSCallback> callback, string provider, string providerId, string className)
    {
        // Sends provider, provider ID and class name under MethodIdRestore.
        Send(callback, new byte[] { WebSocketController.MethodIdRestore },
            encoder.GetBytes(provider),
            encoder.GetBytes(providerId),
            encoder.GetBytes(className));
    }


    public static void SendClassMerge(Action<WSCallback> callback, string updateProvider, string updateProviderId,
        string deleteProvider, string deleteProviderId)
    {
        // The updated account's provider and ID come first, then the deleted account's.
        Send(callback, new byte[] { WebSocketController.MethodIdMerge },
            encoder.GetBytes(updateProvider),
            encoder.GetBytes(updateProviderId),
            encoder.GetBytes(deleteProvider),
            encoder.GetBytes(deleteProviderId));
    }

    public static void SendIDsCheck(Action<WSCallback> callback, string firstProvider, string firstProviderId
                                     , string secondProvider, string secondProviderId)
    {
        Send(callback, new byte[] { WebSocketController.MethodIdLogin },
            encoder.GetBytes(firstProvider),
            encoder.GetBytes(firstProviderId),
            encoder.GetBytes(secondProvider),
            encoder.GetBytes(secondProviderId));
    }

    public static Coroutine SendClassRestoreCoroutine(Action<WSCallback> callback, string userID, string className)
    {
        // Sends the same method ID as SendClassRestore, but with only a user ID and a class name.
        return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(Enumerator(callback, WebSocketController.MethodIdRestore,
            encoder.GetBytes(userID),
            encoder.GetBytes(className)));
    }

    public static Coroutine SendClassMergeCoroutine(Action<WSCallback> callback, string updateId, string deleteId)
    {
        // Sends two IDs under MethodIdMerge, where SendClassMerge sends four strings.
        return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(Enumerator(callback, WebSocketController.MethodIdMerge,
            encoder.GetBytes(updateId),
            encoder.GetBytes(deleteId)));
    }

    public static Coroutine SendIDsCheckCoroutine(Action<WSCallback> callback, string firstProvider
                                       , string firstProviderId, string secondProvider, string secondProviderId)
    {
        return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(Enumerator(callback, WebSocketController.MethodIdLogin,
            encoder.GetBytes(firstProvider),
            encoder.GetBytes(firstProviderId),
            encoder.GetBytes(secondProvider),
            encoder.GetBytes(secondProviderId)));
    }

    public static Coroutine SendGetProvidersCoroutine(Action<WSCallback> callback, string userID)
    {
        // The only parameter is the user ID, encoded as UTF-8.
        return RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(Enumerator(callback, WebSocketController.MethodIdGetProviders,
            encoder.GetBytes(userID)));
    }
}
