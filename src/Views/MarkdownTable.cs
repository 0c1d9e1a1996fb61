/*
 * Measuring and wrapping the styled segments of Markdown table cells, and shrinking column widths
 * to a budget.
 */
using Terminal.Gui.Text;

namespace Terminal.Gui.Views;

/// <summary>
///     Helpers that the Markdown table layout engine measures and wraps cell text with.
/// </summary>
internal static class MarkdownTable
{
    /// <summary>
    ///     Shrinks <paramref name="widths"/> in place until they sum to <paramref name="budget"/>, a column at a
    ///     time from the widest, never below each column's entry in <paramref name="minimums"/>.
    /// </summary>
    public static void CollapseWidths (int [] widths, int [] minimums, int budget)
    {
        for (var excess = widths.Sum () - budget; excess > 0; excess--)
        {
            var widest = -1;

            for (var column = 0; column < widths.Length; column++)
            {
                if (widths [column] > minimums [column] && (widest < 0 || widths [column] > widths [widest]))
                {
                    widest = column;
                }
            }

            if (widest < 0)
            {
                return;
            }

            widths [widest]--;
        }
    }

    /// <summary>
    ///     Returns the columns of the widest word; a word runs across segments until a space.
    /// </summary>
    public static int MeasureLongestWord (IReadOnlyList<StyledSegment> segments) =>
        string.Concat (segments.Select (static segment => segment.Text)).Split (' ').Max (static word => word.GetColumns ());

    /// <summary>
    ///     Returns the columns of all the segments' text.
    /// </summary>
    public static int MeasureRenderedWidth (IReadOnlyList<StyledSegment> segments) =>
        string.Concat (segments.Select (static segment => segment.Text)).GetColumns ();

    /// <summary>
    ///     Wraps the segments into lines of at most <paramref name="width"/> columns, breaking at spaces and
    ///     dropping the spaces at a break. A word wider than the width is broken between graphemes, and every
    ///     line holds at least one grapheme. The pieces of a broken segment keep its link.
    /// </summary>
    public static List<List<StyledSegment>> WrapSegments (IReadOnlyList<StyledSegment> segments, int width)
    {
        List<StyledSegment> graphemes = MarkdownTableLayoutEngine.CompleteGraphemes (segments);
        var lines = new List<List<StyledSegment>> ();
        var line = new List<StyledSegment> ();
        var lineWidth = 0;

        for (var index = 0; index < graphemes.Count;)
        {
            // Each step takes the spaces before a word, then the word.
            var spacesStart = index;

            while (index < graphemes.Count && graphemes [index].Text == " ")
            {
                index++;
            }

            var wordStart = index;

            while (index < graphemes.Count && graphemes [index].Text != " ")
            {
                index++;
            }

            var spaces = wordStart - spacesStart;
            var wordWidth = graphemes [wordStart..index].Sum (static grapheme => grapheme.Text.GetColumns ());
            var fits = lineWidth + spaces + wordWidth <= width;

            if (!fits && line.Count > 0 && wordWidth > 0)
            {
                lines.Add (Merge (line));
                line = [];
                lineWidth = 0;
            }
            else if (fits || wordWidth > 0)
            {
                // Trailing spaces that do not fit are dropped.
                line.AddRange (graphemes [spacesStart..wordStart]);
                lineWidth += spaces;
            }

            foreach (StyledSegment grapheme in graphemes [wordStart..index])
            {
                var columns = grapheme.Text.GetColumns ();

                if (line.Count > 0 && lineWidth + columns > width)
                {
                    lines.Add (Merge (line));
                    line = [];
                    lineWidth = 0;
                }

                line.Add (grapheme);
                lineWidth += columns;
            }
        }

        lines.Add (Merge (line));

        return lines;
    }

    /// <summary>
    ///     Joins neighbouring pieces that belong to the same link, or to none.
    /// </summary>
    private static List<StyledSegment> Merge (List<StyledSegment> line)
    {
        var merged = new List<StyledSegment> ();

        foreach (StyledSegment segment in line)
        {
            if (merged.Count > 0 && merged [^1].Url == segment.Url && merged [^1].LinkIdentity == segment.LinkIdentity)
            {
                merged [^1] = merged [^1].WithText (merged [^1].Text + segment.Text);
            }
            else
            {
                merged.Add (segment);
            }
        }

        return merged;
    }
}
