/// <summary>
/// AdColony client that shows nothing and always reports no availability and no callbacks.
/// </summary>
public class AdColonyWin8Client : IAdColonyFactory
{
    public void Show()
    {
    }

    public bool IsAvailable()
    {
        return false;
    }

    public bool ReceivesCallback()
    {
        return false;
    }
}
