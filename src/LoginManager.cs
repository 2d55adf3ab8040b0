/*
 * Reports login state across Facebook, the platform social service and a local editor provider.
 * UserName and EligibleToLogIn check these sources in a fixed order, LocalLoginIDsURL lists one
 * entry for each source currently signed in, and LoginEntry turns a provider key into a display
 * name. IsLoggedIn depends only on UserId, which nothing here assigns.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using RalroRo.Settings.Platform;
using RalroRo.Helpers;

public class LoginEntry
{
	public string Provider;
	public string ID;

	public string Name
	{
		get
		{
			// Provider keys not matched below are returned unchanged as the name.
			if(Provider == LoginManager.ProviderFacebook)
				return "Facebook";
			if(Provider == LoginManager.ProviderIOS)
				return "Game Center";
			if(Provider == LoginManager.ProviderGoogle)
				return "Google Play Games";
			if(Provider == LoginManager.ProviderAmazon)
				return "GameCircle";
			return Provider;
		}
	}
}

public static class EditorProvider
{
	/// <summary>
	/// Always false, so every editor branch in LoginManager is skipped.
	/// </summary>
	const bool enabled = false;
	public static bool Enabled{get{ return enabled;}}
	public static string Name {get{ return Environment.UserName+"_editor12";}}
}

public static class LoginManager
{
	public const string ProviderFacebook = "FacebookId";
	public const string ProviderIOS = "iOSGCId";
	public const string ProviderGoogle = "GoogleGCId";
	public const string ProviderAmazon = "AmazonGCId";

	public static string UserName
	{
		get
		{
			// Facebook takes priority over the social service when both are signed in.
			if(FB.IsLoggedIn)
				return FacebookManager.CurrentName;
			if(Social.localUser.authenticated)
				return Social.localUser.userName;
			if(EditorProvider.Enabled)
				return EditorProvider.Name;
			return null;
		}
	}

	public static string UserId;
	public static bool IsLoggedIn
	{
		get
		{
			return !string.IsNullOrEmpty(UserId);
		}
	}

	public static bool EligibleToLogIn
	{
		get
		{
			return FB.IsLoggedIn || Social.localUser.authenticated || EditorProvider.Enabled;
		}
	}

	public static List<LoginEntry> LocalLoginIDsURL
	{
		get
		{
			var list = new List<LoginEntry>();
			if(FB.IsLoggedIn)
				list.Add(new LoginEntry{ ID = FB.UserId, Provider = ProviderFacebook});
			if(Social.localUser.authenticated)
			{
				var pr = "";
				// The social entry is tagged Google when the settings select Google and Amazon
				// otherwise; ProviderIOS is only used for the editor entry.
				if(PlatformSettings.Instance.GameCenterProvider == PlatformSettings.Provider.Google)
					pr = ProviderGoogle;
				else
					pr = ProviderAmazon;
				list.Add(new LoginEntry{ ID = Social.localUser.id, Provider = pr});
			}
			if(EditorProvider.Enabled)
				list.Add(new LoginEntry{ ID = EditorProvider.Name, Provider = ProviderIOS});
			return list;
		}
	}
}
