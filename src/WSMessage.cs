/*
 * Builds one websocket request as a list of frames: a header, a one-byte parameter count, then one
 * frame per parameter. It sends them in order and parses the reply frames into a WSCallback. The
 * first reply frame must be a single status byte: 1 means an error frame follows, 2 means OK with
 * no payload, 3 means a count frame then that many data frames. The callback is marshalled through
 * CoroutineHandler.AsyncToSyncInvoke, while OnFinished is called directly from OnMessage.
 * responseCode is never reset, so one instance serves one exchange.
 */
using System;
using System.Text;
using System.Collections.Generic;
using WebSocketSharp;
using RalroRo.Settings;

/// <summary>
/// Pairs a response code with the received frames; args is null when the reply header was invalid.
/// </summary>
public class WSCallback
{
	public WSResponseCodeEnum code;
	public List<MessageEventArgs> args;
	
	public WSCallback(WSResponseCodeEnum code, List<MessageEventArgs> args)
	{
		this.code = code;
		this.args = args;
	}
}

public class WSMessage
{
	public List<byte[]> Messages;
	private List<MessageEventArgs> receivedMessage;
	public Action<WSCallback> OnCallbackReceived;
	public Action<bool, string> OnFinished;
	/// <summary>
	/// Number of data frames expected after status 3, read from the frame that follows it; 0 until
	/// that frame arrives.
	/// </summary>
	public int responseCount;
	public bool canRead;
	private WSCallback wsCallback;
	/// <summary>
	/// Status byte of the reply; 0 means no status frame has been received yet.
	/// </summary>
	private int responseCode;
	
	/// <summary>
	/// Each string parameter is UTF-8 encoded into its own frame. The count is cast to byte, so 256
	/// parameters would be sent as a count of 0.
	/// </summary>
	public WSMessage(Action<WSCallback> callback, Action<bool, string> onFinished, byte[] header, params string[] par)
	{
		Messages = new List<byte[]> ();

		OnCallbackReceived = callback;
		responseCount = 0;
		OnFinished = onFinished;
		receivedMessage = new List<MessageEventArgs> ();

		Messages.Add(header);
		Messages.Add(new byte[]{ (byte)par.Length});
		
		foreach(var i in par)
		{
			Messages.Add(Encoding.UTF8.GetBytes(i));
		}

		canRead = false;

		responseCode = 0;
		wsCallback = null;
	}

	/// <summary>
	/// Same frames as the first constructor, but OnFinished is left null.
	/// </summary>
	public WSMessage(Action<WSCallback> callback, byte[] header, params string[] par)
	{
		Messages = new List<byte[]> ();
		
		OnCallbackReceived = callback;
		responseCount = 0;
		OnFinished = null;
		receivedMessage = new List<MessageEventArgs> ();
		
		Messages.Add(header);
		Messages.Add(new byte[]{ (byte)par.Length});
		
		foreach(var i in par)
		{
			Messages.Add(Encoding.UTF8.GetBytes(i));
		}

		canRead = false;

		responseCode = 0;
		wsCallback = null;
	}
	
	/// <summary>
	/// Byte-array parameters are added as given, with no encoding.
	/// </summary>
	public WSMessage(Action<WSCallback> callback, Action<bool, string> onFinished, byte[] header, params byte[][] par)
	{
		Messages = new List<byte[]> ();

		OnCallbackReceived = callback;
		responseCount = 0;
		OnFinished = onFinished;
		receivedMessage = new List<MessageEventArgs> ();

		Messages.Add(header);
		Messages.Add(new byte[]{ (byte)par.Length});
		
		foreach(var i in par)
		{
			Messages.Add(i);
		}

		canRead = false;

		responseCode = 0;
		wsCallback = null;
	}
	
	public WSMessage(Action<WSCallback> callback, byte[] header, params byte[][] par)
	{
		Messages = new List<byte[]> ();
		
		OnCallbackReceived = callback;
		responseCount = 0;
		OnFinished = null;
		receivedMessage = new List<MessageEventArgs> ();
		
		Messages.Add(header);
		Messages.Add(new byte[]{ (byte)par.Length});
		
		foreach(var i in par)
		{
			Messages.Add(i);
		}

		canRead = false;

		responseCode = 0;
		wsCallback = null;
	}
	
	public void Send(WebSocket ws)
	{
		send(ws, 0);
	}

	/// <summary>
	/// Sends frame index, then recurses to the next, so frames go out in list order and recursion
	/// depth equals the frame count.
	/// </summary>
	private void send(WebSocket ws, int index)
	{
		if(index < Messages.Count)
		{
			// The package's SendAsync starts through delegate BeginInvoke, which .NET does not
			// support: each frame is sent once the previous send returns.
			ws.Send(Messages[index]);
			send(ws, index + 1);
		}
	}

	public void OnMessage(object sender, MessageEventArgs e)
	{
		if(responseCode == 0)
		{
			// Only a frame of exactly one byte is accepted as the status.
			if(e.RawData!=null&&e.RawData.Length==1)
			{
				responseCode = e.RawData[0];

				switch(responseCode)
				{
					// Status 1 waits for the frame carrying the error.
					case 1:
						break;
					// Status 2 finishes at once with the still-empty received list.
					case 2:
						wsCallback = new WSCallback(WSResponseCodeEnum.OK, receivedMessage);

						if(OnCallbackReceived != null)
						{
							CoroutineHandler.AsyncToSyncInvoke(()=>{
								OnCallbackReceived(wsCallback);
							});
						}

						OnFinished(false,null);
						break;
					// Status 3 waits for the count frame.
					case 3:
						break;
				}
			}else
			{
				// Any other first frame ends the exchange as an error with no args.
				UnityEngine.Debug.Log("Invalid Header");
							
				wsCallback = new WSCallback(WSResponseCodeEnum.Error, null);

				if(OnCallbackReceived != null)
				{
					CoroutineHandler.AsyncToSyncInvoke(()=>{
						OnCallbackReceived(wsCallback);
					});
				}

				OnFinished(false,null);
			}
		}else
		{
			switch(responseCode)
			{
				// The frame after status 1 is reported as an error, and its text goes to
				// OnFinished with true.
				case 1:
					wsCallback = new WSCallback(WSResponseCodeEnum.Error, receivedMessage);

					if(OnCallbackReceived != null)
					{
						CoroutineHandler.AsyncToSyncInvoke(()=>{
							OnCallbackReceived(wsCallback);
						});
					}

					OnFinished(true,e.Data);
					break;
				case 3:
					// The count comes from the first byte of the first frame after status 3, so at
					// most 255 parts. For example, count 3 followed by three frames fires on the
					// third frame.
					if(responseCount == 0)
					{
						responseCount = e.RawData[0];
					}else
					{
						receivedMessage.Add(e);

						// Completion needs an exact match, so frames beyond the count are still
						// added but never fire the callback again.
						if(receivedMessage.Count == responseCount)
						{
							wsCallback = new WSCallback(WSResponseCodeEnum.Multipart, receivedMessage);

							if(OnCallbackReceived != null)
							{
								CoroutineHandler.AsyncToSyncInvoke(()=>{
									OnCallbackReceived(wsCallback);
								});
							}

							OnFinished(false,null);
						}
					}

					break;
			}
		}
	}
}
