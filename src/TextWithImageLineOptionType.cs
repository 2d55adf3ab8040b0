/// <summary>
/// Options for a text-with-image line: set color, reset color, max size, font size.
/// </summary>
public enum TextWithImageLineOptionType
{
    SetColor,
    BackToDefaultColor,
    MaxSize,
    FontSize
}
