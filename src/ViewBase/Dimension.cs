/*
 * The dimension a value applies to: none, the height or the width.
 */
namespace Terminal.Gui.ViewBase;

/// <summary>
///     A dimension of a view.
/// </summary>
public enum Dimension
{
    /// <summary>No dimension.</summary>
    None,

    /// <summary>The height.</summary>
    Height,

    /// <summary>The width.</summary>
    Width
}
