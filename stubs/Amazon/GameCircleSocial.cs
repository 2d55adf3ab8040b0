// Stand-in for Amazon GameCircle for Unity: GameCircleSocial, the social platform an Amazon build
// makes the game's. No one is ever signed in to it here.
public class GameCircleSocial : NotSignedInPlatform
{
    static readonly GameCircleSocial instance = new GameCircleSocial();

    public static GameCircleSocial Instance
    {
        get { return instance; }
    }
}
