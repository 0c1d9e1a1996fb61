/*
 * The result of laying out a Markdown table: sizes, cells, glyphs, links and borders.
 */
using System.Drawing;

namespace Terminal.Gui.Views;

/// <summary>
///     A Markdown table laid out at a width. A new instance is the layout of an empty table.
/// </summary>
internal sealed class MarkdownTableLayout
{
    /// <summary>Gets each column's width, its two padding columns included.</summary>
    public IReadOnlyList<int> ColumnWidths { get; init; } = [];

    /// <summary>Gets each row's height in lines.</summary>
    public IReadOnlyList<int> RowHeights { get; init; } = [];

    /// <summary>Gets the table's width, borders included.</summary>
    public int Width { get; init; }

    /// <summary>Gets the table's height, borders included.</summary>
    public int Height { get; init; }

    /// <summary>Gets the laid-out cells, by row and then column.</summary>
    public IReadOnlyList<MarkdownTableCellLayout> Cells { get; init; } = [];

    /// <summary>Gets the glyphs of all cells.</summary>
    public IReadOnlyList<MarkdownTableGlyph> Glyphs { get; init; } = [];

    /// <summary>Gets the glyphs of each line, left to right.</summary>
    public IReadOnlyDictionary<int, IReadOnlyList<MarkdownTableGlyph>> GlyphsByRow { get; init; } = new Dictionary<int, IReadOnlyList<MarkdownTableGlyph>> ();

    /// <summary>Gets the links, in the order they first appear.</summary>
    public IReadOnlyList<MarkdownTableLink> Links { get; init; } = [];

    /// <summary>Gets the border lines: where each starts, its length and its direction.</summary>
    public IReadOnlyList<(Point Position, int Length, Orientation Orientation)> Borders { get; init; } = [];
}
