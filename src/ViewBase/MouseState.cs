/*
 * The mouse states a view can react to, as flags.
 */
namespace Terminal.Gui.ViewBase;

/// <summary>
///     Mouse states relative to a view.
/// </summary>
[Flags]
public enum MouseState
{
    /// <summary>No mouse state.</summary>
    None = 0,

    /// <summary>The mouse is over the view.</summary>
    In = 1
}
