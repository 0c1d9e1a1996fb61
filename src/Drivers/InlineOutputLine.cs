/*
 * One line of inline output, as the styled spans it is made of.
 */
namespace Terminal.Gui.Drivers;

/// <summary>
///     One line of inline output.
/// </summary>
/// <param name="Spans">The styled spans of the line, in order.</param>
internal sealed record InlineOutputLine (IReadOnlyList<InlineOutputSpan> Spans);
