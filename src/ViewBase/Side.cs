/*
 * The four sides of a rectangle.
 */
namespace Terminal.Gui.ViewBase;

/// <summary>
///     A side of a rectangle.
/// </summary>
public enum Side
{
    /// <summary>The top side.</summary>
    Top,

    /// <summary>The right side.</summary>
    Right,

    /// <summary>The bottom side.</summary>
    Bottom,

    /// <summary>The left side.</summary>
    Left
}
