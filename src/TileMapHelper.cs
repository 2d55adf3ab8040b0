public static class TileMapHelper
{
    /// <summary>
    /// Separates the element's name from its UUID in the name of its scene object.
    /// </summary>
    const char UUIDSeparator = '*';

    /// <summary>
    /// The name of an element's scene object: its name and its UUID, so that the element can be
    /// found again from the object.
    /// </summary>
    public static string CreateGameObjectName(TileMapBaseElement element)
    {
        return element.Name + UUIDSeparator + element.UUID;
    }

    /// <summary>
    /// The UUID at the end of a scene object's name (the whole name when it holds none).
    /// </summary>
    public static string GetUUIDFromName(string name)
    {
        return name.Substring(name.LastIndexOf(UUIDSeparator) + 1);
    }
}
