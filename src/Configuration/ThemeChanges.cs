/*
 * Re-raises each ThemeManager theme change as its own static event, passing a null sender and the
 * same arguments.
 */
using Terminal.Gui.App;

namespace Terminal.Gui.Configuration;

/// <summary>
///     Pure pub/sub surface for theme-change notifications. Forwards
///     <see cref="ThemeManager.ThemeChanged"/> events.
///     Consumers who only need to be notified after <see cref="ThemeManager.Theme"/> has switched
///     should subscribe here.
/// </summary>
public static class ThemeChanges
{
    /// <summary>
    ///     Raised after <see cref="ThemeManager.Theme"/> has been switched to a new value.
    ///     The event data is the name of the theme that was just applied.
    /// </summary>
    public static event EventHandler<EventArgs<string?>>? ThemeChanged;

    static ThemeChanges ()
    {
        // Attached once, by the static constructor on first use of this class, such as a
        // subscription. The handler reads ThemeChanged on each raise, so later subscribers are
        // included.
        ThemeManager.ThemeChanged += (_, e) => ThemeChanged?.Invoke (null, e);
    }
}
