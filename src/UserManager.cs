/*
 * Logs in the stored user. Login reuses the cached User if it already has a positive server ID;
 * otherwise it posts the User to Authenticate. That handler stores the returned User and a new
 * UserInfo, posts the info, starts Facebook, and raises OnAuthenticateComplete before the caller's
 * callback. Facebook updates follow the same post-then-handler path and copy the server ID into
 * the stored User. Each response is decrypted, then parsed from JSON.
 */
using System;
using RalroRo.Extensions;
using RalroRo.Helpers;
using RalroRo.Settings;
using UnityEngine;

public static class UserManager
{
	#region API
	
	public delegate void OnLoginResult(User user);
	public delegate void OnUpdateResult(UpdateInfo info);
	
	const bool LogEnabled = false;
	
	public static int ID = -1;
	
	/// <summary>
	/// Events start with an empty delegate, so they can be raised without a null check.
	/// </summary>
	public static event Action<User> OnAuthenticateComplete = delegate {};
	public static event Action<UpdateInfo> OnUpdateFacebook = delegate {};
	
	public static void Authenticate(User user, OnLoginResult callbackLoggedIn, OnLoginResult callbackError)
	{
		// callbackLoggedIn and callbackError are passed as extra arguments and come back in holder
		// in this order, which OnAuthenticateResult reads by index 0 and 1.
		NetworkController.POST(string.Format("{0}/crud.php?operation=Authenticate",
			URLHelper.BaseGamesURLWithBundle),
			NetworkController.PackPostData(user.ToJson(false), false),
			OnAuthenticateResult,
			callbackLoggedIn,
			callbackError);
	}
	
	public static void OnAuthenticateResult(bool success, WWW result, params object[] holder)
	{
		// On a failed request neither callback runs.
		if(!success) return;
		
		var callbackLoggedIn = (OnLoginResult)holder[0];
		var callbackError = (OnLoginResult)holder[1];
		
		var user = CryptoHelper.Decrypt(result.text).FromJsonString<User>();
		
		// -1 is User's default ID, so getting it back means the server did not authenticate the
		// user; only callbackError runs.
		if(user.ID == -1)
		{
			if(callbackError != null) callbackError(user);
			return;
		}
		
		// Set saves by default, so User is stored before the new UserInfo is built. UserInfo's
		// initializers then read this User's ID and UserId.
		StorageManager.Set(user);
		StorageManager.Set(new UserInfo(){ InfoSent = true });
		
		// Posted with a null handler, so no result of this request is processed here.
		NetworkController.POST(string.Format("{0}/crud.php?operation=UserInfo",
			URLHelper.BaseGamesURLWithBundle), 
			NetworkController.PackPostData(StorageManager.Data<UserInfo>().ToJson(false), false), 
			(Action<bool, WWW>)null);
		
		FacebookManager.Init();
		
		OnAuthenticateComplete(user);
		
		if(callbackLoggedIn != null)
		{
			callbackLoggedIn(user);
		}
	}
	public static void Login(OnLoginResult success = null, OnLoginResult error = null)
	{
		// IDs above 0 count as registered and skip the network; 0 or -1 go through Authenticate.
		if(StorageManager.Data<User>().ID > 0)
		{
			FacebookManager.Init();

			OnAuthenticateComplete(StorageManager.Data<User>());
			if(success != null)
			{
				success(StorageManager.Data<User>());
			}
		}else
		{
			Authenticate(StorageManager.Data<User>(), success, error);
		}
	}
	
	public static void OnUserInfoResult(bool success, WWW result)
	{
		if(!success) return;
			
		StorageManager.Data<UserInfo>().InfoSent = true;
		StorageManager.Save<UserInfo>();
	}
	
	#region Facebook
	
	public static void UpdateFacebookInfo(User user, OnUpdateResult success = null, OnUpdateResult error = null)
	{
		NetworkController.POST(string.Format("{0}/crud.php?operation=UpdateFacebookInfo",
			URLHelper.BaseGamesURLWithBundle),
			NetworkController.PackPostData(user.ToJson(false), false),
			UpdateFacebookInfoHandler);
	}
	
	public static void UpdateFacebookInfoHandler(bool success, WWW result)
	{
		if(!success) return;
		
		var info = CryptoHelper.Decrypt(result.text).FromJsonString<UpdateInfo>();
		
		// The server's ID replaces the stored one and is saved at once, before listeners of
		// OnUpdateFacebook run.
		StorageManager.Data<User>().ID = info.ServerID;
		StorageManager.Save<User>();
		
		OnUpdateFacebook(info);
	}
	
	#endregion
	
	#endregion
}
