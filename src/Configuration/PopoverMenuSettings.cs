/*
 * Supplies the default activation key for popover menus, Shift+F10 built from Key.F10.WithShift,
 * as an immutable record that is swapped as a whole through Current.
 */
using System.Text.Json.Serialization;
using System.Threading;
using Terminal.Gui.Input;

namespace Terminal.Gui.Configuration;

/// <summary>
///     Configuration settings for <see cref="PopoverMenu"/>.
///     These settings can be loaded from configuration files and shared between applications.
/// </summary>
[ConfigurationProperty (Scope = typeof (SettingsScope))]
[JsonConverter (typeof (ConfigurationPropertyJsonConverter<PopoverMenuSettings>))]
public sealed record PopoverMenuSettings
{
    /// <summary>
    ///     Gets the default key that, by default, activates the popover menu relative to a host view.
    /// </summary>
    public Key DefaultKey { get; init; } = Key.F10.WithShift;

    /// <summary>
    ///     Gets the default <see cref="PopoverMenuSettings"/> implementation.
    /// </summary>
    public static PopoverMenuSettings Default { get; } = new ();

    private static PopoverMenuSettings _current = Default;

    /// <summary>
    ///     Gets or sets the current popover menu settings.
    /// </summary>
    public static PopoverMenuSettings Current
    {
        // Reads and writes go through Volatile, so a reader that sees a newly assigned record also
        // sees the properties set during its construction, without needing a lock.
        get => Volatile.Read (ref _current);
        set => Volatile.Write (ref _current, value);
    }
}
