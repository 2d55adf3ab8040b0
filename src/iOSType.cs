public enum iOSType
{
    /// <summary>
    /// Ipad is 0, so it is the default device type.
    /// </summary>
    Ipad,
    Iphone,
    Iphone5
}
