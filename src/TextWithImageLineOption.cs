/// <summary>
/// How TextWithImage lays out one line: the largest width of its pieces and the height of its
/// images (-1 for no limit), and the font size of its text (0 for the template's).
/// </summary>
public class TextWithImageLineOption
{
    public float MaxWidth = -1;
    public float MaxHeight = -1;
    public int FontSize;

    public static TextWithImageLineOption MaxSize(float maxWidth, float maxHeight)
    {
        return new TextWithImageLineOption { MaxWidth = maxWidth, MaxHeight = maxHeight };
    }

    public static TextWithImageLineOption SetFontSize(int fontSize)
    {
        return new TextWithImageLineOption { FontSize = fontSize };
    }
}
