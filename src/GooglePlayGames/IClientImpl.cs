using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
using GooglePlayGames.BasicApi.Quests;
using GooglePlayGames.BasicApi.SavedGame;

#if UNITY_ANDROID
using C = GooglePlayGames.Native.Cwrapper.BridgeAdapter;
#elif UNITY_IPHONE
using C = GooglePlayGames.Native.Cwrapper.BridgeIOS;
#endif

#if UNITY_ANDROID || UNITY_IPHONE
namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		PlatformConfiguration CreatePlatformConfiguration();

		TokenClient CreateTokenClient();
	}
}
#endif
