namespace RalroRo.Advertise
{
    /// <summary>
    /// Where the ad plug-in places a banner, as the number it receives; the numbers are those of
    /// AdHandler.LayoutEnum, which the Android ad client passes through as ints.
    /// </summary>
    public enum LayoutPosition
    {
        BOTTOM_CENTER = 9
    }
}
