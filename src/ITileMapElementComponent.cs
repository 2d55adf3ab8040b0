/// <summary>
/// Implemented by components that need to react when their tile map element is reset.
/// </summary>
public interface ITileMapElementComponent
{
    void OnTileMapElementReset();
}
