/*
 * Holds the selected theme. The name is kept in ThemeSettings.Defaults and is resolved against the
 * themes of the configuration handed in, through ThemeCatalog; a switch to another theme raises
 * ThemeChanged with the name just applied.
 */
using Microsoft.Extensions.Configuration;
using Terminal.Gui.Configuration;

namespace Terminal.Gui.App;

/// <summary>
///     Selects the theme, among those that <see cref="Configuration"/> holds under its Themes section.
/// </summary>
public static class ThemeManager
{
    /// <summary>
    ///     Raised after <see cref="Theme"/> has switched to a new value, with the name of the theme just applied.
    /// </summary>
    public static event EventHandler<EventArgs<string?>>? ThemeChanged;

    /// <summary>
    ///     Gets or sets the configuration whose Themes section lists the available themes. It starts empty,
    ///     so only "Default" exists until one is set.
    /// </summary>
    public static IConfiguration Configuration { get; set; } = new ConfigurationBuilder ().Build ();

    /// <summary>
    ///     Gets or sets the name of the selected theme, kept in <see cref="ThemeSettings.Defaults"/>. Setting
    ///     stores the configured spelling of the name.
    /// </summary>
    /// <exception cref="ArgumentException">No configured theme has the name.</exception>
    public static string Theme
    {
        get => ThemeSettings.Defaults.Theme;
        set
        {
            string canonical = ThemeCatalog.CanonicalName (Configuration, value)
                               ?? throw new ArgumentException ($"No theme named '{value}' is configured.", nameof (value));

            if (canonical == ThemeSettings.Defaults.Theme)
            {
                return;
            }

            ThemeSettings.Defaults.Theme = canonical;
            ThemeChanged?.Invoke (null, new (canonical));
        }
    }

    /// <summary>
    ///     Gets the names of the available themes, "Default" first.
    /// </summary>
    public static IReadOnlyList<string> GetThemeNames () => ThemeCatalog.GetNames (Configuration);
}
