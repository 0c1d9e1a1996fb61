/*
 * A run of inline output text in one style.
 */
namespace Terminal.Gui.Drivers;

/// <summary>
///     A run of inline output text drawn in one style.
/// </summary>
/// <param name="Text">The text of the run.</param>
/// <param name="Attribute">The style of the run, or <see langword="null"/> for the terminal's default.</param>
internal sealed record InlineOutputSpan (string Text, Drawing.Attribute? Attribute);
