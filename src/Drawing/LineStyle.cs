/*
 * The styles in which borders and separator lines are drawn.
 */
namespace Terminal.Gui.Drawing;

/// <summary>
///     The style of a drawn line.
/// </summary>
public enum LineStyle
{
    /// <summary>A single thin line.</summary>
    Single,

    /// <summary>A single heavy line.</summary>
    Heavy
}
