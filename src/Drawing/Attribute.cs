/*
 * The colors that a run of text is drawn in.
 */
using System.Drawing;

namespace Terminal.Gui.Drawing;

/// <summary>
///     The foreground and background colors of drawn text.
/// </summary>
/// <param name="Foreground">The color of the text.</param>
/// <param name="Background">The color behind the text.</param>
public readonly record struct Attribute (Color Foreground, Color Background);
