/*
 * Splits text into grapheme clusters and tells how many terminal columns each one takes, with the
 * character widths of the Wcwidth package.
 */
using System.Globalization;
using System.Text;
using Wcwidth;

namespace Terminal.Gui.Drawing;

/// <summary>
///     Grapheme clusters and their terminal widths.
/// </summary>
public static class GraphemeHelper
{
    /// <summary>
    ///     Returns the grapheme clusters of <paramref name="text"/> in order.
    /// </summary>
    public static IEnumerable<string> GetGraphemes (string text)
    {
        for (var offset = 0; offset < text.Length;)
        {
            int length = StringInfo.GetNextTextElementLength (text.AsSpan (offset));

            yield return text.Substring (offset, length);

            offset += length;
        }
    }

    /// <summary>
    ///     Returns the terminal columns of one grapheme cluster: 2 for wide and fullwidth characters, 1 for
    ///     ordinary ones, and 0 for a grapheme with no width of its own, such as a lone combining mark, when
    ///     <paramref name="allowZeroWidth"/> is <see langword="true"/>; otherwise such a grapheme takes 1.
    /// </summary>
    /// <param name="grapheme">One grapheme cluster.</param>
    /// <param name="allowZeroWidth">Whether a grapheme with no width of its own may take 0 columns.</param>
    public static int GetGraphemeColumns (ReadOnlySpan<char> grapheme, bool allowZeroWidth)
    {
        var columns = 0;

        foreach (Rune rune in grapheme.EnumerateRunes ())
        {
            // An emoji presentation selector turns a narrow symbol into a wide emoji.
            columns = Math.Max (columns, rune.Value == 0xFE0F ? 2 : UnicodeCalculator.GetWidth (rune));
        }

        return allowZeroWidth ? columns : Math.Max (1, columns);
    }
}
