/*
 * Runs one socket connection with its own first-in, first-out queue of WSMessage, and keeps only
 * one message in flight at a time. Send(WSMessage) queues a message and starts it if the
 * connection is idle. OnMessageFinish clears the current message and starts the next queued one.
 * The connection is opened lazily on the CoroutineHandler, and error or close events reset ws to
 * null so the next message reconnects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WebSocketSharp;

public class WSThread
{
    /// <summary>
    /// Null until the first connection, and set back to null by the error and close handlers.
    /// </summary>
    public WebSocket ws;
    private WSMessage currentMessage;

    public Action OnFree;

    /// <summary>
    /// Public because WebSocketControllerEditor reads its Count to choose the least busy
    /// connection.
    /// </summary>
    public Queue<WSMessage> eventQueue = new Queue<WSMessage>();

    public WSThread()
    {
    }

    IEnumerator ConnectionCoroutine(Action onFinish)
    {
        Debug.Log("Connecting to ws://" + WebSocketControllerEditor.WSUrl + ":" + WebSocketControllerEditor.WSPort);
        ws = new WebSocket("ws://" + WebSocketControllerEditor.WSUrl + ":" + WebSocketControllerEditor.WSPort);
        ws.OnMessage += OnSocketMessage;
        ws.OnError += OnSocketError;
        ws.OnClose += OnSocketClose;
        ws.OnOpen += OnSocketOpen;
        // The package's ConnectAsync and SendAsync start through delegate BeginInvoke, which .NET
        // does not support: connect and send in order on the calling thread.
        ws.Connect();

        // Yields once per frame until the socket is alive, or until an error or close event has
        // nulled ws.
        while (ws != null && !ws.IsAlive)
        {
            yield return null;
        }

        // A null ws here means the connection failed. The current message gets a ServerError
        // callback, then OnMessageFinish drops it and starts the next queued message.
        if (ws == null)
        {
            if (currentMessage != null && currentMessage.OnCallbackReceived != null)
            {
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

    public void Connect(Action onFinish)
    {
        RalroRoSingleton<CoroutineHandler>.Instance.StartCoroutine(ConnectionCoroutine(onFinish));
    }

    public void Close()
    {
        if (ws != null)
        {
            ws.Close();
        }
    }

    private void OnSocketMessage(object sender, MessageEventArgs e)
    {
        Debug.Log("OnSocketMessage");
        currentMessage.OnMessage(sender, e);
    }

    private void OnSocketError(object sender, ErrorEventArgs e)
    {
        Debug.Log("Socket Error: " + e.Message + "\n" + e.Exception);
        ws = null;
    }

    private void OnSocketClose(object sender, CloseEventArgs e)
    {
        Debug.Log("Socket Closed: " + e.Code + " " + e.Reason);
        ws = null;
    }

    private void OnSocketOpen(object sender, EventArgs e)
    {
        Debug.Log("Socket Opened");
    }

    public void OnMessageFinish(bool error, string errorMessage)
    {
        if (error)
        {
            Debug.Log("Error message received: " + errorMessage);
        }
        currentMessage = null;
        Send();
    }

    void Send()
    {
        if (currentMessage == null && eventQueue.Count > 0)
        {
            currentMessage = eventQueue.Dequeue();
            // Lets the message report completion back here, so the queue moves on to the next
            // message.
            currentMessage.OnFinished = OnMessageFinish;
            if (ws == null || !ws.IsAlive)
            {
                // The lambda reads currentMessage and ws only once the connection finishes, not
                // when it is created.
                Connect(() => currentMessage.Send(this.ws));
            }
            else
            {
                currentMessage.Send(ws);
            }
        }

    }

    internal void Send(WSMessage wSMessage)
    {
        eventQueue.Enqueue(wSMessage);
        Send();
    }
}
