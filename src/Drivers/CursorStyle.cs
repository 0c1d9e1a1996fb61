/*
 * The shapes the terminal cursor can take.
 */
namespace Terminal.Gui.Drivers;

/// <summary>
///     The shape of the terminal cursor.
/// </summary>
public enum CursorStyle
{
    /// <summary>A blinking vertical bar.</summary>
    BlinkingBar
}
