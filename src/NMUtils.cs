/// <summary>
/// Text helpers.
/// </summary>
public static class NMUtils
{
    /// <summary>
    /// True when text has something to show and every character of it that is not white space is
    /// printable Latin-1, the range that the game's fonts cover.
    /// </summary>
    public static bool HasPrintableCharacters(FFont font, string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }

        foreach (char c in text)
        {
            if (!char.IsWhiteSpace(c) && !(c >= 32 && c <= 126 || c >= 160 && c <= 255))
            {
                return false;
            }
        }
        return true;
    }
}
