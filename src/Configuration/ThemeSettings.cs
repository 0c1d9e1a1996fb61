using System.Text.Json.Serialization;

namespace Terminal.Gui.Configuration;

/// <summary>
///     Theme settings that can be loaded from Configuration-Manager's and thus be shared between applications.
/// </summary>
[ConfigurationProperty (Scope = typeof (SettingsScope))]
[JsonConverter (typeof (ConfigurationPropertyJsonConverter<ThemeSettings>))]
public class ThemeSettings
{
    /// <summary>
    ///     Gets or sets the name of the selected theme.
    /// </summary>
    public string Theme { get; set; } = "Default";

    /// <summary>
    ///     Gets or sets the default theme settings.
    /// </summary>
    public static ThemeSettings Defaults { get; set; } = new ();
}
