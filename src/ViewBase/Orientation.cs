/*
 * The direction in which a line or a border runs.
 */
namespace Terminal.Gui.ViewBase;

/// <summary>
///     The direction of a line.
/// </summary>
public enum Orientation
{
    /// <summary>Left to right.</summary>
    Horizontal,

    /// <summary>Top to bottom.</summary>
    Vertical
}
