using System;
using System.Collections;
using System.Net;

/// <summary>
/// Runs a WebRequest without blocking the frame: GetResponse starts it, the response (or the error
/// message) lands in requestState from the request's own thread, and isResponseCompleted turns true
/// then; the caller waits on that flag frame by frame.
/// </summary>
public class WebAsync
{
	public bool isResponseCompleted = false;
	public RequestState requestState;

	public IEnumerator GetResponse(WebRequest webRequest)
	{
		isResponseCompleted = false;
		requestState = new RequestState();
		requestState.webRequest = webRequest;
		webRequest.BeginGetResponse(OnResponse, requestState);
		yield break;
	}

	void OnResponse(IAsyncResult result)
	{
		var state = (RequestState)result.AsyncState;
		try
		{
			state.webResponse = state.webRequest.EndGetResponse(result);
		}
		catch (Exception e)
		{
			state.errorMessage = e.Message;
		}
		isResponseCompleted = true;
	}
}
