/*
 * Checks inline output lines, joins each line's span texts into one string and splits that text
 * into terminal rows of a given width while keeping each span's attribute. The constructor rejects
 * null input, enforces a size budget in units and refuses control characters and unpaired
 * surrogates. CountRows and Rows walk the same text elements with the same tab, wrap and fallback
 * rules, so the count matches the rows Rows yields and a change to one needs the same change in
 * the other. Rows reuses one RowBuilder, which merges adjacent text with equal attributes into
 * single spans.
 */
using System.Globalization;
using System.Text;
using Terminal.Gui.Drawing;

namespace Terminal.Gui.Drivers;

internal sealed class InlineOutputLayout
{
    /// <summary>
    /// Budget for one layout: each line costs one unit and each span costs its text length, but at
    /// least one, so empty lines and spans still count. Example: a line with spans "ab" and "" plus
    /// a line with no spans costs 1 + 2 + 1 + 1 = 5.
    /// </summary>
    internal const int MaximumUnits = 4_194_304;

    private readonly PreparedLine[] _lines;

    internal int Units { get; }

    internal bool IsEmpty => _lines.Length == 0;

    internal InlineOutputLayout (IReadOnlyList<InlineOutputLine> lines)
    {
        ArgumentNullException.ThrowIfNull (lines);

        List<PreparedLine> prepared = new ();
        int units = 0;

        foreach (InlineOutputLine line in lines)
        {
            ArgumentNullException.ThrowIfNull (line);
            // The checked additions throw OverflowException instead of wrapping if a huge span
            // length would overflow int before the limit check.
            units = checked (units + 1);

            if (units > MaximumUnits)
            {
                throw new InvalidOperationException ("Inline output payload is too large.");
            }

            StringBuilder builder = new ();

            foreach (InlineOutputSpan span in line.Spans)
            {
                ArgumentNullException.ThrowIfNull (span);
                ArgumentNullException.ThrowIfNull (span.Text);
                units = checked (units + Math.Max (1, span.Text.Length));

                if (units > MaximumUnits)
                {
                    throw new InvalidOperationException ("Inline output payload is too large. Submit smaller awaited batches.");
                }

                builder.Append (span.Text);
            }

            string text = builder.ToString ();
            // Validation runs on the joined text, so a surrogate pair split across two spans is
            // accepted as one pair.
            ValidateText (text);
            prepared.Add (new PreparedLine (text, line.Spans));
        }

        if (units > MaximumUnits)
        {
            throw new InvalidOperationException ("Inline output payload is too large.");
        }

        _lines = prepared.ToArray ();
        Units = units;
    }

    private static void ValidateText (string text)
    {
        for (int index = 0; index < text.Length; index++)
        {
            char value = text [index];

            // Rejects C0 controls other than tab (so CR and LF too), DEL and the C1 range.
            if (value < ' ' && value != '\t' || value is >= '\x7F' and <= '\x9F')
            {
                throw new ArgumentException ("Inline text cannot contain terminal controls or line breaks.");
            }

            // A valid pair skips its low half; a lone high or low surrogate reaches the check
            // below and throws.
            if (char.IsHighSurrogate (value) && index + 1 < text.Length && char.IsLowSurrogate (text [index + 1]))
            {
                index++;

                continue;
            }

            if (char.IsSurrogate (value))
            {
                throw new ArgumentException ("Inline text must contain valid UTF-16.");
            }
        }
    }

    /// <summary>
    /// Every line adds at least one row, even when empty, and each row stays within width cells.
    /// </summary>
    internal int CountRows (int width)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero (width);

        int rows = 0;

        foreach (PreparedLine line in _lines)
        {
            rows = checked (rows + 1);
            int column = 0;
            int offset = 0;

            while (offset < line.Text.Length)
            {
                // Steps by text element so a grapheme cluster is never split across rows.
                int elementLength = StringInfo.GetNextTextElementLength (line.Text.AsSpan (offset));

                // A full row is closed only when more content arrives, so a line that exactly
                // fills the width adds no empty trailing row.
                if (column == width)
                {
                    rows = checked (rows + 1);
                    column = 0;
                }

                if (line.Text [offset] == '\t')
                {
                    // Tab stops restart at each wrapped row. Example: width 5, column 3 gives
                    // nextTabStop = 8, so one extra row and the column ends at 3.
                    int nextTabStop = column + 8 - column % 8;
                    rows = checked (rows + (nextTabStop - 1) / width);
                    column = (nextTabStop - 1) % width + 1;
                    offset += elementLength;

                    continue;
                }

                int cells = GraphemeHelper.GetGraphemeColumns (line.Text.AsSpan (offset, elementLength), true);

                // An element wider than the row, or a zero-width element at a row start, takes one
                // cell, matching the replacement and base glyphs that Rows draws.
                if (cells > width || (cells == 0 && column == 0))
                {
                    cells = 1;
                }

                if (column + cells > width)
                {
                    rows = checked (rows + 1);
                    column = 0;
                }

                column += cells;
                offset += elementLength;
            }
        }

        return rows;
    }

    /// <summary>
    /// As an iterator, this validates width only when enumeration starts, not at the call.
    /// </summary>
    internal IEnumerable<InlineOutputRow> Rows (int width)
    {
        ArgumentOutOfRangeException.ThrowIfNegativeOrZero (width);
        RowBuilder row = new ();

        foreach (PreparedLine line in _lines)
        {
            int spanIndex = 0;
            // spanEnd is the end offset, in the joined text, of the span at spanIndex.
            int spanEnd = line.Spans.Count > 0 ? line.Spans [0].Text.Length : 0;

            int column = 0;
            int offset = 0;

            while (offset < line.Text.Length)
            {
                int elementLength = StringInfo.GetNextTextElementLength (line.Text.AsSpan (offset));

                // Skips spans that end at or before offset, including empty ones, so the style
                // belongs to the span holding this element.
                while (spanIndex + 1 < line.Spans.Count && offset >= spanEnd)
                {
                    spanIndex++;
                    spanEnd += line.Spans [spanIndex].Text.Length;
                }

                Drawing.Attribute? style = line.Spans [spanIndex].Attribute;

                if (column == width)
                {
                    yield return row.Build (column);
                    column = 0;
                }

                if (line.Text [offset] == '\t')
                {
                    // A tab expands to spaces up to the next multiple of 8, and the spaces may be
                    // split across rows.
                    int spaces = 8 - column % 8;

                    while (spaces > 0)
                    {
                        if (column == width)
                        {
                            yield return row.Build (column);
                            column = 0;
                        }

                        int count = Math.Min (spaces, width - column);
                        row.AppendSpaces (count, style);
                        column += count;
                        spaces -= count;
                    }

                    offset += elementLength;

                    continue;
                }

                int cells = GraphemeHelper.GetGraphemeColumns (line.Text.AsSpan (offset, elementLength), true);
                // needsBase covers a zero-width element, such as a combining mark, that would
                // start a row with nothing to attach to.
                bool needsBase = cells == 0 && column == 0;
                bool needsReplacement = cells > width;

                if (needsBase || needsReplacement)
                {
                    cells = 1;
                }

                if (column + cells > width)
                {
                    yield return row.Build (column);
                    column = 0;
                }

                if (needsBase)
                {
                    // The dotted circle is written before the element itself, so the pair fills
                    // one cell.
                    row.Append ("◌".AsSpan (), style);
                }

                if (needsReplacement)
                {
                    // The replacement glyph is drawn in place of the element that cannot fit in
                    // any row.
                    row.Append ("�".AsSpan (), style);
                }
                else
                {
                    row.Append (line.Text.AsSpan (offset, elementLength), style);
                }

                column += cells;
                offset += elementLength;
            }

            // Each source line ends its last row here, so an empty line yields a row with no spans
            // and 0 columns.
            yield return row.Build (column);
        }
    }

    private sealed record PreparedLine (string Text, IReadOnlyList<InlineOutputSpan> Spans);

    /// <summary>
    /// Collects text for the current style in _text and finished runs in _spans; _style survives
    /// Build, so text after a wrap keeps extending the same run.
    /// </summary>
    private sealed class RowBuilder
    {
        private readonly List<InlineOutputSpan> _spans = new ();
        private readonly StringBuilder _text = new ();
        private Drawing.Attribute? _style;

        internal void Append (ReadOnlySpan<char> text, Drawing.Attribute? style)
        {
            SetStyle (style);
            _text.Append (text);
        }

        internal void AppendSpaces (int count, Drawing.Attribute? style)
        {
            SetStyle (style);
            _text.Append (' ', count);
        }

        internal InlineOutputRow Build (int columns)
        {
            FlushRun ();

            // The spans are copied to an array, so clearing _spans afterwards leaves the returned
            // row unchanged.
            InlineOutputRow row = new (
                                       Array.AsReadOnly (_spans.ToArray ()),
                                       columns);

            _spans.Clear ();

            return row;
        }

        private void SetStyle (Drawing.Attribute? style)
        {
            // Any attribute change, including to or from null, closes the current run first.
            if (_style != style)
            {
                FlushRun ();
            }

            _style = style;
        }

        private void FlushRun ()
        {
            // No span is emitted for an empty run, so a style switch before any text adds nothing.
            if (_text.Length == 0)
            {
                return;
            }

            _spans.Add (new (_text.ToString (), _style));
            _text.Clear ();
        }
    }
}

/// <summary>
/// Columns is the number of cells the row occupies, which can be less than the width.
/// </summary>
internal readonly record struct InlineOutputRow (
    IReadOnlyList<InlineOutputSpan> Spans,
    int Columns);
