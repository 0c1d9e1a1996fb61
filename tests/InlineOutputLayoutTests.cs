/*
 * Wrapping inline output lines into rows of a width.
 */
using System.Drawing;
using Terminal.Gui.Drivers;
using TextAttribute = Terminal.Gui.Drawing.Attribute;

namespace Core.Tests;

public class InlineOutputLayoutTests
{
    /// <summary>
    /// Builds a line of one span with a null style, which is all these cases need.
    /// </summary>
    private static InlineOutputLine Line (string text) => new ([new (text, null)]);

    [Fact]
    public void Rows_WrapTabsWideCharactersAndCombiningMarks_AsCounted ()
    {
        // At width 3, the tab after "a" runs on for two whole rows and "b" lands after two spaces.
        // Each "表" takes two columns, so only one fits per row. A leading combining mark is drawn
        // on "◌" and counts a column. The empty line still gives one row of zero columns.
        var layout = new InlineOutputLayout ([Line ("a\tb"), Line ("表表表"), Line ("\u0301x"), Line ("")]);

        List<InlineOutputRow> rows = layout.Rows (3).ToList ();

        Assert.Equal (["a  ", "   ", "  b", "表", "表", "表", "◌\u0301x", ""], rows.Select (row => string.Concat (row.Spans.Select (span => span.Text))));
        Assert.Equal ([3, 3, 3, 2, 2, 2, 2, 0], rows.Select (row => row.Columns));
        // CountRows must give the same count as enumerating Rows at each width.
        Assert.Equal (rows.Count, layout.CountRows (3));
        Assert.Equal (layout.Rows (1).Count (), layout.CountRows (1));
        Assert.Equal ("�", new InlineOutputLayout ([Line ("表")]).Rows (1).Single ().Spans [0].Text);
    }

    [Fact]
    public void Rows_GiveAGraphemeAcrossTwoSpansTheFirstSpansStyle_AndMergeEqualStyles ()
    {
        TextAttribute red = new (Color.Red, Color.Black);
        TextAttribute blue = new (Color.Blue, Color.Black);
        var layout = new InlineOutputLayout ([new ([new ("ab", red), new ("e", red), new ("\u0301z", blue)])]);

        InlineOutputRow row = Assert.Single (layout.Rows (10));

        // The combining mark that opens the blue span joins the "e" before it and takes red, and
        // the adjacent red spans merge into one.
        Assert.Equal ([new ("abe\u0301", red), new ("z", blue)], row.Spans);
    }

    [Fact]
    public void Constructor_RefusesControlsLineBreaksAndBrokenUtf16 ()
    {
        // The inputs are a line break, an escape sequence, the C1 control U+0085 and a lone high
        // surrogate.
        Assert.Throws<ArgumentException> (() => new InlineOutputLayout ([Line ("a\nb")]));
        Assert.Throws<ArgumentException> (() => new InlineOutputLayout ([Line ("\u001b[31m")]));
        Assert.Throws<ArgumentException> (() => new InlineOutputLayout ([Line ("\u0085")]));
        Assert.Throws<ArgumentException> (() => new InlineOutputLayout ([Line ("\ud800x")]));
    }
}
