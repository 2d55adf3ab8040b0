/*
 * Holds one web request, its response and an error message, all starting null.
 */
using System;
using System.Net;

public class RequestState 
{
	public WebRequest webRequest;
	public WebResponse webResponse;
	public String errorMessage;

	public RequestState()
	{
		webRequest = null;
		webResponse = null;
		errorMessage = null;
	}
}
