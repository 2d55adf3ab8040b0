/*
 * Runs a callback when the back button is pressed, through a per-platform client; the iOS client
 * does nothing.
 */
using System;
using UnityEngine;


	public class AndroidMobileInputClient : IMobileInputFactory 
	{
		public void OnBackButtonPressed(Action action)
		{
			// GetKeyDown is true only on the frame of the press, so callers must poll this every
			// frame.
			if (Input.GetKeyDown(KeyCode.Escape))
				action();
		}
	}

	public class IOSMobileInputClient : IMobileInputFactory 
	{
		public void OnBackButtonPressed(Action action)
		{
		}
	}

	public static class MobileInputManager
	{
		/// <summary>
		/// This is always the Android client, on every platform.
		/// </summary>
		private static readonly IMobileInputFactory factory = new AndroidMobileInputClient();

		public static void OnBackPressed(Action action)
		{
			factory.OnBackButtonPressed(action);
		}
	}
