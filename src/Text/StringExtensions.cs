/*
 * Measures strings in terminal columns.
 */
using Terminal.Gui.Drawing;

namespace Terminal.Gui.Text;

/// <summary>
///     Extensions for measuring strings.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    ///     Returns the terminal columns that <paramref name="text"/> takes: the sum of the columns of its grapheme clusters.
    /// </summary>
    public static int GetColumns (this string text) =>
        GraphemeHelper.GetGraphemes (text).Sum (grapheme => GraphemeHelper.GetGraphemeColumns (grapheme, true));
}
