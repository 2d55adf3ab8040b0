using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lines of text with images among the words, as a LanguageKey splits them: each line is a row of
/// strings and sprites, laid out left to right by the row's layout group, and the rows go down one
/// under the other. Pieces of text are copies of TextTemplate, so they take its font and colour.
/// </summary>
public class TextWithImage : MonoBehaviour
{
    public Text TextTemplate;

    public float LineSpacing = 4f;

    private readonly List<GameObject> lines = new List<GameObject>();

    /// <summary>
    /// Height of the lines so far, spacing included.
    /// </summary>
    private float height;

    public void Clear()
    {
        for (int i = 0; i < lines.Count; i++)
        {
            Destroy(lines[i]);
        }
        lines.Clear();
        height = 0;
    }

    public void AddLine(params object[] elements)
    {
        AddLine(new TextWithImageLineOption(), elements);
    }

    public void AddLine(TextWithImageLineOption option, params object[] elements)
    {
        int fontSize = option.FontSize > 0 ? option.FontSize : TextTemplate.fontSize;
        // An image is as high as the text unless the option sets its height.
        float imageHeight = option.MaxHeight > 0 ? option.MaxHeight : fontSize;
        float lineHeight = fontSize;

        var line = new GameObject("Line", typeof(RectTransform), typeof(HorizontalLayoutGroup));
        line.transform.SetParent(transform, false);

        for (int i = 0; i < elements.Length; i++)
        {
            string piece = elements[i] as string;
            Sprite sprite = elements[i] as Sprite;
            if (!string.IsNullOrEmpty(piece))
            {
                Text text = (Text)Instantiate(TextTemplate);
                text.transform.SetParent(line.transform, false);
                text.gameObject.SetActive(true);
                text.text = piece;
                text.fontSize = fontSize;
                if (option.MaxWidth > 0)
                {
                    text.rectTransform.sizeDelta = text.rectTransform.sizeDelta.SetX(option.MaxWidth);
                }
            }
            else if (sprite != null)
            {
                var imageObject = new GameObject("Image", typeof(RectTransform), typeof(Image));
                imageObject.transform.SetParent(line.transform, false);
                Image image = imageObject.GetComponent<Image>();
                image.sprite = sprite;
                // The sprite keeps its proportions, and a width over the limit shrinks both sides.
                float aspect = sprite.rect.height > 0 ? sprite.rect.width / sprite.rect.height : 1f;
                Vector2 size = new Vector2(imageHeight * aspect, imageHeight);
                if (option.MaxWidth > 0 && size.x > option.MaxWidth)
                {
                    size *= option.MaxWidth / size.x;
                }
                image.rectTransform.sizeDelta = size;
                lineHeight = Mathf.Max(lineHeight, size.y);
            }
        }

        RectTransform lineRect = (RectTransform)line.transform;
        lineRect.anchoredPosition = new Vector2(0, -height);
        lineRect.sizeDelta = lineRect.sizeDelta.SetY(lineHeight);
        height += lineHeight + LineSpacing;
        lines.Add(line);
    }
}
