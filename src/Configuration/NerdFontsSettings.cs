/*
 * Carries a single on/off switch for icon-font glyphs, held as an immutable record that is
 * replaced as a whole through Current. Enable defaults to false, so both Default and the initial
 * Current leave the feature off.
 */
using System.Text.Json.Serialization;
using System.Threading;

namespace Terminal.Gui.Configuration;

/// <summary>
///     Configuration settings for Nerd Font support in Terminal.Gui.
///     These settings can be loaded from configuration files and shared between applications.
/// </summary>
[ConfigurationProperty (Scope = typeof (SettingsScope))]
[JsonConverter (typeof (ConfigurationPropertyJsonConverter<NerdFontsSettings>))]
public sealed record NerdFontsSettings
{
    /// <summary>
    ///     Gets whether Nerd Font glyphs and related UI adjustments are enabled.
    /// </summary>
    public bool Enable { get; init; }

    /// <summary>
    ///     Gets the default <see cref="NerdFontsSettings"/> implementation.
    /// </summary>
    public static NerdFontsSettings Default { get; } = new ();

    /// <summary>
    /// Must follow Default's initializer, because static fields initialize in textual order; moving
    /// this line above it would start Current as null.
    /// </summary>
    private static NerdFontsSettings _current = Default;

    /// <summary>
    ///     Gets or sets the current Nerd Font settings.
    /// </summary>
    public static NerdFontsSettings Current
    {
        get => Volatile.Read (ref _current);
        set => Volatile.Write (ref _current, value);
    }
}
