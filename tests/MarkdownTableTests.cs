/*
 * Markdown tables built in code: their cells parsed, laid out at a width, and serialized, with the
 * width, wrapping and grapheme rules that the layout rests on.
 */
using System.Drawing;
using Terminal.Gui.ViewBase;
using Terminal.Gui.Views;

namespace Core.Tests;

public class MarkdownTableTests
{
    // Key | Value spanning two columns; a list spanning two rows beside a code block and two links to one place.
    private static readonly TableData _spanned = new (
                                                      [new (), new (Alignment.Center), new (Alignment.End)],
                                                      [
                                                          new (true, [new (0, "Key"), new (1, "Value", columnSpan: 2)]),
                                                          new (
                                                               false,
                                                               [
                                                                   new (0, "- one\n- two", rowSpan: 2), new (1, "```\nx = 1\n```"),
                                                                   new (2, "[docs](https://example.com) and [docs](https://example.com)")
                                                               ]),
                                                          new (false, [new (1, "plain"), new (2, "end")])
                                                      ],
                                                      hasRowSeparators: true);

    // The text of line y left of column x.
    private static string TextAt (MarkdownTableLayout layout, int y, int x) =>
        string.Concat (layout.GlyphsByRow [y].Where (glyph => glyph.Position.X < x).Select (glyph => glyph.Text));

    [Fact]
    public void Build_LaysOutSpansListsCodeAndLinks_AtTwoWidths ()
    {
        // Constructing the content parses every cell and measures the column bounds once, and both
        // Build calls below reuse it.
        var content = new MarkdownTableContent (_spanned);

        MarkdownTableLayout wide = MarkdownTableLayoutEngine.Build (content, 60);

        // At 60, each column takes its unwrapped content plus two padding columns: "• one", "x =
        // 1" and "docs and docs" give 7, 7 and 15. The height is 3 rows plus 4 rules, since every
        // two rows are separated.
        Assert.Equal ([7, 7, 15], wide.ColumnWidths);
        Assert.Equal ([1, 1, 1], wide.RowHeights);
        Assert.Equal ((60, 7), (wide.Width, wide.Height));
        Assert.Equal ("• one", TextAt (wide, 3, 8));
        // The code block's text starts at 10: the border at 8, then one padding column.
        Assert.Equal (new Point (10, 3), wide.Glyphs.First (glyph => glyph.Text == "x").Position);
        // No divider inside the header cell that spans columns 1 and 2, and no rule inside the list that spans rows 1 and 2.
        Assert.Contains ((new Point (8, 0), 3, Orientation.Vertical), wide.Borders);
        Assert.DoesNotContain (wide.Borders, border => border.Position == new Point (16, 0));
        Assert.Contains ((new Point (8, 4), 9, Orientation.Horizontal), wide.Borders);
        Assert.DoesNotContain (wide.Borders, border => border.Position == new Point (0, 4));

        MarkdownTableLayout narrow = MarkdownTableLayoutEngine.Build (content, 20);

        Assert.Equal ([6, 6, 4], narrow.ColumnWidths);
        Assert.Equal ([1, 6, 2], narrow.RowHeights);
        Assert.Equal ((20, 13), (narrow.Width, narrow.Height));
        // At content width 4, each list item wraps by graphemes, and its continuation lines are
        // indented by two spaces.
        Assert.Equal (["• on", "  e", "• tw", "  o"], Enumerable.Range (3, 4).Select (y => TextAt (narrow, y, 7)));
        // The code block wraps too, leaving its "1" on the second line of the row.
        Assert.Equal (new Point (10, 4), narrow.Glyphs.First (glyph => glyph.Text == "1").Position);
        Assert.Equal (new Point (17, 6), narrow.Glyphs.Single (glyph => glyph.Position.Y == 6 && glyph.Position.X > 14).Position);

        // Two links to one URL stay apart through their occurrence numbers, 1 and 2.
        Assert.Equal ([new ("https://example.com", 4, 1), new ("https://example.com", 4, 2)], narrow.Links);
        Assert.True (narrow.Links [0].IsSafeAbsolute);
        // Each link's four glyphs, spread over two wrapped lines, keep that link's index.
        Assert.Equal ([0, 0, 0, 0, 1, 1, 1, 1], narrow.Glyphs.Where (glyph => glyph.LinkIndex >= 0).Select (glyph => glyph.LinkIndex));
    }

    [Fact]
    public void Serialize_WritesGridTablesAsTabSeparatedRows_AndPipeTablesAsPipeRows ()
    {
        // Cells holding line breaks are quoted, code fences are dropped and links keep only their
        // text. The columns that spans and missing cells leave empty are written as empty fields.
        Assert.Equal ("Key\tValue\t\n\"• one\n• two\"\tx = 1\tdocs and docs\n\tplain\tend", MarkdownTableSerializer.Serialize (new (_spanned)));

        var pipe = new TableData (
                                  [new (), new (Alignment.Center, 40), new (Alignment.End)],
                                  [new (true, [new (0, "A"), new (1, "B"), new (2, "C")]), new (false, [new (0, "`a \\| b`"), new (2, "3")])]);

        // Each column's alignment sets its separator, with no trace of the 40 percent. The missing
        // middle cell is written as two spaces between pipes.
        Assert.Equal ("| A | B | C |\n| --- | :---: | ---: |\n| `a \\| b` |  | 3 |", MarkdownTableSerializer.Serialize (new (pipe)));
        Assert.Equal (string.Empty, MarkdownTableSerializer.Serialize (new (new ([], []))));
    }

    [Fact]
    public void Cells_ParseIntoPrefixedBlocksOfRuns ()
    {
        // The cell holds an ordered list starting at 3 with a lazy continuation line, an item
        // holding a quote with a link and code, a fenced block with a blank line, and an autolink.
        var cell = new MarkdownTableCellContent (0, new (0, "3. *a*\n   b\n4. > [q](/x) `c`\n\n```\nk\n\n```\n<https://e.org>"));

        // A soft line break becomes a space, as in "a b". A block nested in a list item carries
        // both prefixes, and the code block's blank line becomes a block of its own with no runs
        // of text.
        Assert.Equal (
                      [
                          ("3. ", "   ", false, "a b"), ("4. > ", "   > ", false, "q c"), ("", "", true, "k"), ("", "", true, ""),
                          ("", "", false, "https://e.org")
                      ],
                      cell.Blocks.Select (block => (block.Prefix, block.ContinuationPrefix, block.IsCodeBlock, string.Concat (block.Runs.Select (run => run.Text)))));
        // The link's run carries its URL and occurrence 1, while the code run after it lies
        // outside any link.
        Assert.Equal (("/x", 1), (cell.Blocks [1].Runs [0].Url, cell.Blocks [1].Runs [0].LinkIdentity));
        Assert.Equal (-1, cell.Blocks [1].Runs [^1].LinkIdentity);
        // The autolink is the first link to its URL in the cell, so its segment gets occurrence 1.
        Assert.Equal (1, cell.Blocks [^1].Runs [0].ToStyledSegment ().LinkIdentity);
        // A bracket that starts no link keeps its text as written.
        string [] written = ["see [draft", "[log][1]"];
        Assert.Equal (written, written.Select (markdown => string.Concat (new MarkdownTableCellContent (0, new (0, markdown)).Blocks.Single ().Runs.Select (run => run.Text))));
    }

    [Fact]
    public void AllocateWidths_CollapsesTheWidestColumnFirst_OrSharesByPercentage ()
    {
        var natural = new MarkdownTableContent (new ([new (), new ()], [new (false, [new (0, "aaaa bbbb cccc"), new (1, "dd")])]));

        // Three borders leave 11 of 14. The narrow column keeps its 4, and the wide column gives
        // up width down to 7. At 80, each column stops at its unwrapped width.
        Assert.Equal ([7, 4], MarkdownTableLayoutEngine.AllocateWidths (natural, 14));
        Assert.Equal ([16, 4], MarkdownTableLayoutEngine.AllocateWidths (natural, 80));

        var shared = new MarkdownTableContent (
                                               new (
                                                    [new (preferredWidthPercentage: 25), new (preferredWidthPercentage: 75), new ()],
                                                    [new (false, [new (0, "aaaa bbbb"), new (1, "cc"), new (2, "dddddddddd")])]));

        // The column with no percentage keeps its minimum, and the others split the rest 1 : 3.
        Assert.Equal ([7, 17, 12], MarkdownTableLayoutEngine.AllocateWidths (shared, 40));
        // Below the sum of the minimums, the hard minimums bound the shares.
        Assert.Equal ([4, 9, 3], MarkdownTableLayoutEngine.AllocateWidths (shared, 20));
    }

    [Fact]
    public void WrapSegments_BreaksAtSpaces_AndBreaksAWordWiderThanTheWidthBetweenGraphemes ()
    {
        // Trailing spaces are dropped at the break, and "abcdefgh" is split between graphemes at
        // 4. Its pieces keep the link's URL and occurrence.
        List<List<StyledSegment>> lines = MarkdownTable.WrapSegments ([new ("see "), new ("abcdefgh") { Url = "u", LinkIdentity = 1 }, new (" end  ")], 4);

        Assert.Equal (["see", "abcd", "efgh", "end"], lines.Select (line => string.Concat (line.Select (segment => segment.Text))));
        Assert.All (lines [1].Concat (lines [2]), segment => Assert.Equal (("u", 1), (segment.Url, segment.LinkIdentity)));
        Assert.Null (lines [3] [0].Url);
        // With no segments, wrapping still gives one empty line.
        Assert.Equal ([[]], MarkdownTable.WrapSegments ([], 4));
    }

    [Fact]
    public void Graphemes_AcrossTwoSegments_StayWholeWithTheFirstSegmentsLink ()
    {
        // The "e" and the combining mark form one grapheme, kept whole with the first segment's
        // missing URL, while "x" keeps the second's URL.
        List<StyledSegment> graphemes = MarkdownTableLayoutEngine.CompleteGraphemes ([new ("ae"), new ("\u0301x") { Url = "u" }]);

        Assert.Equal ([new ("a"), new ("e\u0301"), new ("x") { Url = "u" }], graphemes);
        // With no space between the segments, "ab" and "c" form one word of 3 columns.
        Assert.Equal (3, MarkdownTable.MeasureLongestWord ([new ("ab"), new ("c d")]));
        // "表" takes 2 columns, "e" with its mark 1, and "x" 1.
        Assert.Equal (4, MarkdownTable.MeasureRenderedWidth ([new ("表"), new ("e\u0301x")]));
    }
}
