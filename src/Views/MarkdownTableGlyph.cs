/*
 * One grapheme of a laid-out Markdown table and where it stands.
 */
using System.Drawing;

namespace Terminal.Gui.Views;

/// <summary>
///     A grapheme of a laid-out Markdown table.
/// </summary>
/// <param name="Text">The grapheme.</param>
/// <param name="Segment">The segment the grapheme came from.</param>
/// <param name="Position">The column and line at which it is drawn.</param>
/// <param name="Columns">The columns it takes.</param>
/// <param name="IsHeader">Whether it lies in a header row.</param>
/// <param name="LinkIndex">The index of its link in <see cref="MarkdownTableLayout.Links"/>, or -1.</param>
internal sealed record MarkdownTableGlyph (string Text, StyledSegment Segment, Point Position, int Columns, bool IsHeader, int LinkIndex);
