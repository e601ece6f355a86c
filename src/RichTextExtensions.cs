using System.Text.RegularExpressions;

/// <summary>
/// Helpers for strings holding UI rich text tags.
/// </summary>
public static class RichTextExtensions
{
    private static readonly Regex _tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

    /// <summary>
    /// The text without its rich text tags: "&lt;b&gt;Big&lt;/b&gt; pack" gives "Big pack".
    /// </summary>
    public static string RichToPlainText(this string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        return _tags.Replace(text, string.Empty);
    }
}
