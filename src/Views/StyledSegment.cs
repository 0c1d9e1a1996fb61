/*
 * A piece of laid-out table text, with the link it belongs to, if any.
 */
namespace Terminal.Gui.Views;

/// <summary>
///     A piece of text in a Markdown table cell, with the link it belongs to.
/// </summary>
/// <param name="Text">The text of the piece.</param>
internal sealed record StyledSegment (string Text)
{
    /// <summary>
    ///     Gets the destination of the link the text belongs to, or <see langword="null"/> outside a link.
    /// </summary>
    public string? Url { get; init; }

    /// <summary>
    ///     Gets the one-based occurrence, within its cell, of the link to <see cref="Url"/> that the text
    ///     belongs to, so that the pieces of one link share it; -1 outside a link.
    /// </summary>
    public int LinkIdentity { get; init; } = -1;

    /// <summary>
    ///     Returns this segment with <paramref name="text"/> in place of its text.
    /// </summary>
    public StyledSegment WithText (string text) => this with { Text = text };
}
