/*
 * Where a laid-out Markdown table cell and its content area stand.
 */
using System.Drawing;

namespace Terminal.Gui.Views;

/// <summary>
///     A cell of a laid-out Markdown table.
/// </summary>
/// <param name="Cell">The cell.</param>
/// <param name="Bounds">The cell's area inside its borders, padding included.</param>
/// <param name="ContentBounds">The cell's area without its padding.</param>
internal sealed record MarkdownTableCellLayout (MarkdownTableCellContent Cell, Rectangle Bounds, Rectangle ContentBounds);
