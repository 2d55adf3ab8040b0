// Stand-in for Amazon GameCircle for Unity: GameCircleSocial, the social platform an Amazon build
// makes the game's. Its Authenticate signs in the player that GAME_GAMECIRCLE_PLAYER names
// ("id:name"); unset, no one is signed in (see SignInPlatform).
public class GameCircleSocial : SignInPlatform
{
    public const string PlayerVariable = "GAME_GAMECIRCLE_PLAYER";

    static readonly GameCircleSocial instance = new GameCircleSocial();

    GameCircleSocial() : base(PlayerVariable)
    {
    }

    public static GameCircleSocial Instance
    {
        get { return instance; }
    }
}
