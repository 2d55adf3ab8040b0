/// <summary>
/// Shop panel contract: show with optional fade, hide with optional return to the previous panel,
/// and a visibility flag.
/// </summary>
public interface IShopPanel
{
    void Show(bool useFade = false);
    void Hide(bool showPrevious = true);
    bool isVisible { get; set; }
}
