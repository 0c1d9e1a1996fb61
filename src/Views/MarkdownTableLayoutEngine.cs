/*
 * Lays out a Markdown table as a character grid for a given width, producing column widths, row
 * heights, cell rectangles, one glyph per grapheme, link records and border lines. Build asks
 * AllocateWidths for padded column widths, turns them into border x positions, wraps each cell's
 * blocks with LayoutBlocks, grows rows until every cell fits, then places glyphs and borders.
 * AllocateWidths splits the space either by collapsing natural widths or by percentage weights
 * through AllocateProportions. MeasureBounds derives per-column minimum, balanced and natural
 * widths from cell text. DistributeDeficit spreads shortfalls for both row heights and column
 * widths, and CompleteGraphemes keeps grapheme clusters whole across style segments.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using Terminal.Gui.Drawing;
using Terminal.Gui.Text;

namespace Terminal.Gui.Views;

/// <summary>
/// Stateless: every method works only on its arguments, so calls can come in any order.
/// </summary>
internal static class MarkdownTableLayoutEngine
{
    /// <summary>
    /// Returns an empty layout when the table has no columns or rows; otherwise the result is at
    /// least the requested width, or wider when the columns' hard minimums do not fit.
    /// </summary>
    public static MarkdownTableLayout Build (MarkdownTableContent content, int width)
    {
        TableData data = content.Data;
        var columnCount = data.ColumnCount;
        var rowCount = content.TableRows.Count;

        if (columnCount == 0 || rowCount == 0)
        {
            return new ();
        }

        // Each width here already includes one padding column on each side of the cell text.
        var columnWidths = AllocateWidths (content, width);
        // left[c] is the x of the border to the left of column c, and left[columnCount] is the
        // last inner border position.
        var left = new int [columnCount + 1];

        for (var column = 0; column < columnCount; column++)
        {
            // The extra 1 is the border column. Example: widths [7, 5] give left = [0, 8, 14].
            left [column + 1] = checked (left [column] + columnWidths [column] + 1);
        }

        // separators[r] tells whether a horizontal rule line sits above row r; index rowCount is
        // the bottom edge, and both outer edges are always ruled.
        var separators = new bool [rowCount + 1];
        separators [0] = true;
        separators [rowCount] = true;

        for (var row = 1; row < rowCount; row++)
        {
            // Between rows a rule appears either when the table asks for row separators or where a
            // header row meets a body row.
            separators [row] = data.HasRowSeparators
                               || content.TableRows [row - 1].IsHeader
                               != content.TableRows [row].IsHeader;
        }

        var laidOut = new Dictionary<MarkdownTableCellContent, List<List<StyledSegment>>> ();
        // Rows start one line high, so a row whose cells are all empty still takes a line.
        var heights = Enumerable.Repeat (1, rowCount).ToArray ();

        foreach (MarkdownTableCellContent cell in content.Cells)
        {
            TableCellData definition = cell.Definition;
            // Subtracting 3 removes the left border and both padding columns, so a spanned cell
            // also gains the inner borders it covers. Example: left [0, 8, 14] and a span of both
            // columns give 14 - 0 - 3 = 11 text columns.
            var cellWidth = left [definition.ColumnIndex + definition.ColumnSpan] - left [definition.ColumnIndex] - 3;
            List<List<StyledSegment>> wrapped = LayoutBlocks (cell.Blocks, cellWidth);
            laidOut.Add (cell, wrapped);

            // Only single-row cells set heights directly; spanning cells are fitted in the next
            // pass.
            if (definition.RowSpan == 1)
            {
                heights [cell.Row] = Math.Max (heights [cell.Row], wrapped.Count);
            }
        }

        // Cells are taken shortest span first, so rows grow for single-row cells before wider
        // spans add any leftover deficit. For single-row cells the deficit is never positive,
        // because heights already fit them.
        foreach (MarkdownTableCellContent cell in content.Cells.OrderBy (static cell => cell.Definition.RowSpan)
                                                        .ThenBy (static cell => cell.Row)
                                                        .ThenBy (static cell => cell.Definition.ColumnIndex))
        {
            var end = cell.Row + cell.Definition.RowSpan;
            var availableLines = Enumerable.Range (cell.Row, cell.Definition.RowSpan)
                                           .Sum (row => heights [row]);

            // Rule lines inside the span also hold text for a spanning cell, since no rule is
            // drawn through it.
            availableLines += Enumerable.Range (cell.Row + 1, cell.Definition.RowSpan - 1)
                                        .Count (row => separators [row]);
            // Example: a cell spanning two rows of height 1 with no rule between, needing 5 lines,
            // has deficit 3, so the rows become 3 and 2.
            DistributeDeficit (heights, cell.Row, end, laidOut [cell].Count - availableLines);
        }

        var rowTop = new int [rowCount];
        var rowBottom = new int [rowCount];
        var y = 0;

        // y counts down the grid: a rule line is skipped before the row when present. Example:
        // heights [2, 3] with separators [true, false, true] give rows at 1-3 and 3-6, with y
        // ending at 6.
        for (var row = 0; row < rowCount; row++)
        {
            y += separators [row] ? 1 : 0;
            rowTop [row] = y;
            y += heights [row];
            rowBottom [row] = y;
        }

        // When the table has no row separators but ends on a header row, an extra rule is drawn
        // below it and the table grows by one more line.
        var includeFooterRule = !data.HasRowSeparators && content.TableRows [^1].IsHeader;
        // The +1 is the bottom border line, which the loop above never adds.
        var height = y + (includeFooterRule ? 2 : 1);
        // Never narrower than the border positions need, even when the requested width is zero or
        // negative.
        var targetWidth = Math.Max (Math.Max (0, width), left [columnCount] + 1);
        var cells = new List<MarkdownTableCellLayout> ();
        var glyphs = new List<MarkdownTableGlyph> ();
        var links = new List<MarkdownTableLink> ();

        foreach (MarkdownTableCellContent cell in content.Cells.OrderBy (static cell => cell.Row)
                                                        .ThenBy (static cell => cell.Definition.ColumnIndex))
        {
            TableCellData definition = cell.Definition;

            // Bounds exclude the surrounding borders but include the padding; the height runs from
            // the first spanned row's top to the last spanned row's bottom.
            Rectangle bounds = new (
                                    left [definition.ColumnIndex] + 1,
                                    rowTop [cell.Row],
                                    left [definition.ColumnIndex + definition.ColumnSpan] - left [definition.ColumnIndex] - 1,
                                    rowBottom [cell.Row + definition.RowSpan - 1] - rowTop [cell.Row]
                                   );

            // The content rectangle drops one padding column on each side.
            Rectangle contentRectangle = new (bounds.X + 1, bounds.Y, bounds.Width - 2, bounds.Height);
            var cellIndex = cells.Count;
            cells.Add (new (cell, bounds, contentRectangle));
            // Link identities are scoped to one cell, so equal keys in different cells yield
            // separate link records.
            var linkIdentities = new Dictionary<(int Identity, string? Url), int> ();
            // Counts URL changes between consecutive segments. It is not reset per line, so a link
            // wrapped onto the next line keeps one identity.
            var fallbackLinkIdentity = 0;
            string? previousUrl = null;
            var rowOffset = 0;

            foreach (List<StyledSegment> line in laidOut [cell])
            {
                List<StyledSegment> completeLine = CompleteGraphemes (line);

                var lineWidth = StringExtensions.GetColumns (
                                                             string.Concat (
                                                                            completeLine.Select (
                                                                                                 segment => segment
                                                                                                    .Text
                                                                                                )
                                                                           )
                                                            );

                // Alignment comes from the cell's first column, even for spanned cells.
                var alignment = content.Columns [definition.ColumnIndex].Alignment;

                // Center rounds down. Example: content width 10 and line width 5 give offset 2.
                // Lines wider than the content get offset 0 rather than a negative one.
                var offset = alignment switch
                             {
                                 ViewBase.Alignment.Center => Math.Max (0, (contentRectangle.Width - lineWidth) / 2),
                                 ViewBase.Alignment.End => Math.Max (0, contentRectangle.Width - lineWidth),
                                 _ => 0
                             };
                var x = contentRectangle.X + offset;

                foreach (StyledSegment segment in completeLine)
                {
                    // Changes are counted before any URL check, so two adjacent links with
                    // different URLs still get distinct fallback identities.
                    if (previousUrl != segment.Url)
                    {
                        fallbackLinkIdentity++;
                    }

                    previousUrl = segment.Url;
                    var linkIndex = -1;

                    if (!string.IsNullOrWhiteSpace (segment.Url))
                    {
                        // Segments without their own identity get a negative key (-1, -2, ...),
                        // which cannot collide with the non-negative identities.
                        var linkKey = (segment.LinkIdentity >= 0 ? segment.LinkIdentity : -fallbackLinkIdentity - 1, segment.Url);

                        // The first segment of each link adds the Link record; later segments of
                        // the same link reuse its index.
                        if (!linkIdentities.TryGetValue (linkKey, out linkIndex))
                        {
                            linkIndex = links.Count;
                            linkIdentities.Add (linkKey, linkIndex);
                            links.Add (new (segment.Url!, cellIndex, linkKey.Item1));
                        }
                    }

                    var columns = StringExtensions.GetColumns (segment.Text);
                    // Each segment here holds one grapheme, so each glyph is one grapheme placed
                    // at its column; linkIndex stays -1 for segments without a URL.
                    glyphs.Add (new (segment.Text, segment, new (x, contentRectangle.Y + rowOffset), columns, content.TableRows [cell.Row].IsHeader, linkIndex));
                    x += columns;
                }

                rowOffset++;
            }
        }

        // The outer frame: top and bottom lines across the whole width, and left and right lines
        // down the whole height.
        var borders = new List<(Point Position, int Length, ViewBase.Orientation Orientation)>
                      {
                          (new (0, 0), targetWidth, ViewBase.Orientation.Horizontal),
                          (new (0, height - 1), targetWidth, ViewBase.Orientation.Horizontal),
                          (new (0, 0), height, ViewBase.Orientation.Vertical),
                          (new (targetWidth - 1, 0), height, ViewBase.Orientation.Vertical)
                      };

        // The footer rule sits on line y, one line above the bottom border.
        if (includeFooterRule)
        {
            borders.Add ((new (0, y), targetWidth, ViewBase.Orientation.Horizontal));
        }

        for (var row = 0; row < rowCount; row++)
        {
            for (var column = 1; column < columnCount; column++)
            {
                // An inner vertical border is drawn only where two neighbouring grid slots belong
                // to different cells, so column spans leave no line through their text.
                if (!ReferenceEquals (content.Occupancy [row, column - 1], content.Occupancy [row, column]))
                {
                    // The border also covers the rule lines above and below the row, when present,
                    // so that verticals meet the horizontal rules.
                    var borderTop = rowTop [row] - (separators [row] ? 1 : 0);
                    var borderBottom = rowBottom [row] + (separators [row + 1] ? 1 : 0);

                    borders.Add ((new (left [column], borderTop), borderBottom - borderTop, ViewBase.Orientation.Vertical));
                }
            }

            // Rule segments are added per column, and only where the cell above differs from the
            // one below, so a row span is not cut by a rule.
            if (row != 0 && separators [row])
            {
                for (var column = 0; column < columnCount; column++)
                {
                    if (!ReferenceEquals (content.Occupancy [row - 1, column], content.Occupancy [row, column]))
                    {
                        // The last column's rule runs to the right frame, which may lie past
                        // left[columnCount] when the table is wider than its columns.
                        var rightBorder = column == columnCount - 1 ? targetWidth - 1 : left [column + 1];
                        borders.Add ((new (left [column], rowTop [row] - 1), rightBorder - left [column] + 1, ViewBase.Orientation.Horizontal));
                    }
                }
            }
        }

        return new ()
        {
            ColumnWidths = columnWidths,
            RowHeights = heights,
            Width = targetWidth,
            Height = height,
            Cells = cells,
            Glyphs = glyphs,
            GlyphsByRow = glyphs.GroupBy (static glyph => glyph.Position.Y)
                                .ToDictionary (static group => group.Key, group => (IReadOnlyList<MarkdownTableGlyph>)group.OrderBy (static glyph => glyph.Position.X).ToList ()),
            Links = links,
            Borders = borders
        };
    }

    /// <summary>
    /// Returns widths that include two padding columns each. The content budget is the width less
    /// n+1 border columns and 2n padding columns, but never less than the sum of the hard minimums.
    /// </summary>
    internal static int [] AllocateWidths (MarkdownTableContent content, int width)
    {
        width = Math.Max (0, width);
        var columnCount = content.Data.ColumnCount;

        var hard = content.HardMinimumWidths;
        var minimum = content.MinimumWidths;
        var natural = content.MaximumWidths;
        var budget = Math.Max (hard.Sum (), width - checked (3 * columnCount + 1));

        if (!content.Columns.Any (static column => column.PreferredWidthPercentage > 0))
        {
            // Without percentages, every column starts at its natural width, and CollapseWidths
            // brings the total toward the budget, which includes padding.
            var widths = natural.Select (static value => value + 2).ToArray ();

            var collapsedMinimums = minimum.Select ((value, index) => Math.Max (value, hard [index]) + 2).ToArray ();
            MarkdownTable.CollapseWidths (widths, collapsedMinimums, budget + 2 * columnCount);

            // If the total still exceeds the budget, one column is removed per column each round,
            // from right to left, without going below hard + 2. Example: excess 3 with both
            // columns reducible gives a first round of right -1 and left -1, then a second round
            // of right -1.
            for (var excess = widths.Sum () - budget - 2 * columnCount; excess > 0;)
            {
                var reduced = false;

                for (var column = columnCount - 1; column >= 0 && excess > 0; column--)
                {
                    if (widths [column] > hard [column] + 2)
                    {
                        widths [column]--;
                        excess--;
                        reduced = true;
                    }
                }

                // Stops when every column is at its hard floor, even if the total is still over
                // the budget.
                if (!reduced)
                {
                    break;
                }
            }

            return widths;
        }

        // The soft minimums are used as floors only when their sum fits the budget; otherwise only
        // the hard minimums hold.
        var lowerBounds = minimum.Sum () <= budget ? minimum.ToArray () : hard.ToArray ();
        var weights = content.Columns.Select (static column => column.PreferredWidthPercentage ?? 0).ToArray ();
        var totalWeight = weights.Sum ();
        var fallbackNaturalWidth = Enumerable.Range (0, columnCount)
                                             .Where (column => weights [column] == 0)
                                             .Sum (column => natural [column]);

        for (var column = 0; column < columnCount; column++)
        {
            if (weights [column] <= 0)
            {
                // Columns without a percentage share what is left of 100 in proportion to their
                // natural widths, and get nothing when the percentages already reach 100. Example:
                // 50% set, unset naturals 10 and 30 give weights 12.5 and 37.5.
                weights [column] = totalWeight < 100
                                       ? (100 - totalWeight) * natural [column] / Math.Max (1, fallbackNaturalWidth)
                                       : 0;
            }
        }

        // Dividing by the largest weight keeps the ratios unchanged, because AllocateProportions
        // only uses weights relative to their sum.
        var maximumWeight = weights.Max ();

        for (var column = 0; column < columnCount; column++)
        {
            weights [column] /= maximumWeight;
        }

        return AllocateProportions (budget, lowerBounds, weights).Select (static value => value + 2).ToArray ();
    }

    /// <summary>
    /// Computes three per-column bounds, each at least 1: minimum (widest grapheme), balanced
    /// (longest word), and natural (widest unwrapped line). Widths include block prefixes.
    /// </summary>
    internal static (int [] Minimum, int [] Balanced, int [] Natural) MeasureBounds (MarkdownTableContent content)
    {
        var columnCount = content.Data.ColumnCount;
        var minimum = Enumerable.Repeat (1, columnCount).ToArray ();
        var balanced = Enumerable.Repeat (1, columnCount).ToArray ();
        var natural = Enumerable.Repeat (1, columnCount).ToArray ();

        // Narrow spans first, so single-column cells set the base widths and spanning cells only
        // add what is still missing.
        foreach (MarkdownTableCellContent cell in content.Cells.OrderBy (static cell => cell.Definition.ColumnSpan)
                                                        .ThenBy (static cell => cell.Row)
                                                        .ThenBy (static cell => cell.Definition.ColumnIndex))
        {
            var first = cell.Definition.ColumnIndex;
            var end = first + cell.Definition.ColumnSpan;
            // A cell spanning k columns also gains the 3(k - 1) border and padding columns between
            // them. Example: two columns of 4 give 4 + 4 + 3 = 11.
            var reclaimed = 3 * (cell.Definition.ColumnSpan - 1);
            var renderedSegments = new List<StyledSegment> ();
            var longestWordWidth = 1;
            var renderedWidth = 1;

            foreach (IntermediateBlock block in cell.Blocks)
            {
                List<StyledSegment> rendered = block.Runs.Select (static run => run.ToStyledSegment ()).ToList ();

                var prefixWidth = Math.Max (
                                            StringExtensions.GetColumns (block.Prefix),
                                            StringExtensions.GetColumns (block.ContinuationPrefix)
                                         );

                // Prefix widths take the wider of the first-line and continuation prefixes,
                // matching how LayoutBlocks indents wrapped lines.
                longestWordWidth = Math.Max (longestWordWidth, prefixWidth + MarkdownTable.MeasureLongestWord (rendered));
                renderedWidth = Math.Max (renderedWidth, prefixWidth + MarkdownTable.MeasureRenderedWidth (rendered));
                renderedSegments.Add (new (block.Prefix));
                renderedSegments.AddRange (rendered);
                renderedSegments.Add (new ("\n"));
            }

            // Measured on the joined text, so a cluster spanning runs counts once; a cell with no
            // graphemes defaults to 1.
            var widestGrapheme = Enumerable.DefaultIfEmpty (
                                                            GraphemeHelper.GetGraphemes (
                                                                                         string.Concat (
                                                                                                        renderedSegments
                                                                                                           .Select (
                                                                                                                    static segment => segment
                                                                                                                       .Text
                                                                                                                   )
                                                                                                       )
                                                                                        )
                                                                      .Select (static grapheme => StringExtensions.GetColumns (grapheme)),
                                                            1
                                                           )
                                   .Max ();

            // Adds the shortfall across the spanned columns. Example: columns [4, 4] needing 14
            // are short by 3 and become [6, 5].
            void Constrain (int [] bounds, int required)
            {
                var current = Enumerable.Range (first, end - first)
                                        .Sum (column => bounds [column]) + reclaimed;

                DistributeDeficit (bounds, first, end, required - current);
            }

            Constrain (minimum, Math.Max (1, widestGrapheme));
            Constrain (balanced, Math.Max (widestGrapheme, longestWordWidth));
            Constrain (natural, Math.Max (widestGrapheme, renderedWidth));
        }

        // Enforces minimum ≤ balanced ≤ natural in every column.
        for (var column = 0; column < columnCount; column++)
        {
            balanced [column] = Math.Max (balanced [column], minimum [column]);
            natural [column] = Math.Max (natural [column], balanced [column]);
        }

        return (minimum, balanced, natural);
    }

    /// <summary>
    /// Splits budget by weight, but a column whose share falls below its minimum is pinned at that
    /// minimum and drops out of later passes, which redistribute what remains. Example: budget 20,
    /// minimum [2, 12] and equal weights give targets 10 and 10; column 1 is pinned at 12, then
    /// column 0 gets 8.
    /// </summary>
    private static int [] AllocateProportions (int budget, int [] minimum, double [] weights)
    {
        var columnCount = minimum.Length;
        var targets = new double [columnCount];
        var pinned = new bool [columnCount];
        var remaining = budget;

        // Each pass either pins at least one more column or stops, so columnCount + 1 passes are
        // enough.
        for (var pass = 0; pass <= columnCount; pass++)
        {
            var weightSum = Enumerable.Range (0, columnCount)
                                      .Where (column => !pinned [column])
                                      .Sum (column => weights [column]);

            var freeColumns = pinned.Count (static value => !value);
            var remainingBudget = remaining;
            var changed = false;

            for (var column = 0; column < columnCount; column++)
            {
                if (pinned [column])
                {
                    continue;
                }

                // Targets in a pass share the budget left at its start; with zero total weight,
                // free columns split it evenly.
                targets [column] = weightSum > 0
                                       ? remainingBudget * weights [column] / weightSum
                                       : (double)remainingBudget / Math.Max (1, freeColumns);

                if (targets [column] < minimum [column])
                {
                    targets [column] = minimum [column];
                    remaining -= minimum [column];
                    pinned [column] = true;
                    changed = true;
                }
            }

            if (!changed)
            {
                break;
            }
        }

        // Flooring can leave units over; they go one each to the columns with the largest
        // fractional part, ties to the lower index. Example: budget 10 over three equal weights
        // gives 3.33 each, so the result is [4, 3, 3].
        var result = targets.Select (static target => (int)Math.Floor (target)).ToArray ();
        var leftover = budget - result.Sum ();

        foreach (var column in Enumerable.Range (0, columnCount)
                                         .OrderByDescending (column => targets [column] - result [column])
                                         .ThenBy (static column => column)
                                         .Take (leftover))
        {
            result [column]++;
        }

        return result;
    }

    /// <summary>
    /// Raises values[first..end) by a positive deficit as evenly as possible, giving the remainder
    /// to the leftmost entries. Example: deficit 5 over 3 entries adds 2, 2 and 1. A deficit of
    /// zero or less changes nothing.
    /// </summary>
    private static void DistributeDeficit (int [] values, int first, int end, int deficit)
    {
        if (deficit <= 0)
        {
            return;
        }

        var columns = end - first;

        for (var column = first; column < end; column++)
        {
            values [column] = checked(values [column] + deficit / columns + (column - first < deficit % columns ? 1 : 0));
        }
    }

    /// <summary>
    /// Turns cell blocks into lines of styled segments no wider than width where possible, and
    /// returns one empty line when nothing is produced.
    /// </summary>
    private static List<List<StyledSegment>> LayoutBlocks (IReadOnlyList<IntermediateBlock> blocks, int width)
    {
        var result = new List<List<StyledSegment>> ();

        foreach (IntermediateBlock block in blocks)
        {
            List<StyledSegment> rendered = block.Runs.Select (static run => run.ToStyledSegment ()).ToList ();

            // Code blocks are broken at grapheme boundaries, with no word wrapping, and the prefix
            // is only on the first line.
            if (block.IsCodeBlock)
            {
                var line = new List<StyledSegment> ();
                var lineWidth = 0;

                foreach (StyledSegment segment in CompleteGraphemes (
                                                                     [
                                                                         new (block.Prefix), ..rendered
                                                                     ]
                                                                    ))
                {
                    var columns = StringExtensions.GetColumns (segment.Text);

                    // A grapheme wider than the remaining space starts a new line, but a line is
                    // never left empty, so a grapheme wider than width stands alone.
                    if (lineWidth > 0 && lineWidth + columns > width)
                    {
                        result.Add (line);
                        line = [];
                        lineWidth = 0;
                    }

                    line.Add (segment);
                    lineWidth += columns;
                }

                result.Add (line);
            }
            else
            {
                var inlineWidth = Math.Max (
                                            StringExtensions.GetColumns (block.Prefix),
                                            StringExtensions.GetColumns (block.ContinuationPrefix)
                                         );

                // If a prefix leaves no room, the prefix is wrapped together with the text at the
                // full width, and continuation prefixes are dropped.
                if (inlineWidth >= width)
                {
                    result.AddRange (MarkdownTable.WrapSegments ([new (block.Prefix), ..CompleteGraphemes (rendered)], width));
                }
                else
                {
                    // Text wraps to the width left after the wider prefix, so the first and later
                    // lines get the same text width.
                    List<List<StyledSegment>> lines = MarkdownTable.WrapSegments (CompleteGraphemes (rendered), width - inlineWidth);

                    for (var i = 0; i < lines.Count; i++)
                    {
                        var prefix = i == 0 ? block.Prefix : block.ContinuationPrefix;
                        result.Add (string.IsNullOrEmpty (prefix) ? lines [i] : [new (prefix), ..lines [i]]);
                    }
                }
            }
        }

        return result.Count == 0 ? [[]] : result;
    }

    /// <summary>
    /// Splits segments into one segment per grapheme of their joined text, keeping each cluster
    /// whole even where it crosses a segment boundary; each grapheme takes the style of the segment
    /// holding its first character.
    /// </summary>
    internal static List<StyledSegment> CompleteGraphemes (IReadOnlyList<StyledSegment> segments)
    {
        var text = string.Concat (segments.Select (static segment => segment.Text));
        var result = new List<StyledSegment> ();
        var characterPosition = 0;
        var segmentIndex = 0;
        var segmentEnd = segments.Count == 0 ? 0 : segments [0].Text.Length;

        foreach (var grapheme in GraphemeHelper.GetGraphemes (text))
        {
            // Moves past segments that end at or before the current position, and skips empty
            // ones; the last segment absorbs anything past the end. Example: "ab" and "c" map a
            // and b to the first segment and c to the second.
            while (segmentIndex < segments.Count - 1 && characterPosition >= segmentEnd)
            {
                segmentIndex++;
                segmentEnd += segments [segmentIndex].Text.Length;
            }

            result.Add (segments [segmentIndex].WithText (grapheme));
            characterPosition += grapheme.Length;
        }

        return result;
    }
}
