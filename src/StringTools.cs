/// <summary>
/// Helpers on strings.
/// </summary>
public static class StringTools
{
	/// <summary>
	/// The text with every occurrence of the character taken out, e.g. "it's" without '\'' gives
	/// "its".
	/// </summary>
	public static string RemoveCharacter(this string text, char character)
	{
		return text.Replace(character.ToString(), string.Empty);
	}
}
