/*
 * A run of inline text in a parsed Markdown table cell.
 */
namespace Terminal.Gui.Views;

/// <summary>
///     A run of inline text in a parsed Markdown table cell.
/// </summary>
/// <param name="Text">The text of the run.</param>
/// <param name="Url">The destination of the link the run belongs to, or <see langword="null"/>.</param>
/// <param name="LinkIdentity">The occurrence of that link within the cell, or -1 outside a link.</param>
internal sealed record IntermediateRun (string Text, string? Url = null, int LinkIdentity = -1)
{
    /// <summary>
    ///     Returns the run as a segment for layout.
    /// </summary>
    public StyledSegment ToStyledSegment () => new (Text) { Url = Url, LinkIdentity = LinkIdentity };
}
