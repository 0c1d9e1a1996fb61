using System.Text.Json.Serialization;

namespace Terminal.Gui.Configuration;

/// <summary>
///     Trace settings that can be loaded from Configuration-Manager's and thus be shared between applications.
/// </summary>
[ConfigurationProperty (Scope = typeof (SettingsScope))]
[JsonConverter (typeof (ConfigurationPropertyJsonConverter<TraceSettings>))]
public class TraceSettings
{
    /// <summary>
    ///     Gets or sets which <see cref="TraceCategory"/> are enabled.
    /// </summary>
    public TraceCategory EnabledCategories { get; set; }

    /// <summary>
    ///     Gets or sets the default trace settings.
    /// </summary>
    public static TraceSettings Defaults { get; set; } = new ();
}
