using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Extension methods shared across the game.
/// </summary>
public static class Extensions
{
    private static readonly Regex _richTextTag = new Regex("<[^>]*>");

    /// <summary>
    /// The string without any occurrence of the character.
    /// </summary>
    public static string RemoveCharacter(this string text, char character)
    {
        return text.Replace(character.ToString(), string.Empty);
    }

    /// <summary>
    /// The string without its rich text tags, such as &lt;b&gt; or &lt;color=red&gt;.
    /// </summary>
    public static string RichToPlainText(this string text)
    {
        return _richTextTag.Replace(text, string.Empty);
    }

    /// <summary>
    /// A new list holding the same elements.
    /// </summary>
    public static List<T> Clone<T>(this List<T> list)
    {
        return new List<T>(list);
    }

    /// <summary>
    /// The elements in brackets, separated by commas; nested collections are written the same
    /// way and a null collection as "null".
    /// </summary>
    public static string ContentsToString(this IEnumerable collection)
    {
        if (collection == null)
        {
            return "null";
        }

        StringBuilder builder = new StringBuilder("[");
        bool first = true;
        foreach (object item in collection)
        {
            if (!first)
            {
                builder.Append(", ");
            }
            first = false;
            IEnumerable nested = item as IEnumerable;
            builder.Append(nested != null && !(item is string) ? nested.ContentsToString() : (item == null ? "null" : item.ToString()));
        }
        return builder.Append("]").ToString();
    }
}
