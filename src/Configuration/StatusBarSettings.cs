/*
 * Keeps the fallback line style for status bar separators, Single by default. Because the record
 * is immutable, a new value is published by assigning a replacement record to Current.
 */
using System.Text.Json.Serialization;
using System.Threading;
using Terminal.Gui.Drawing;

namespace Terminal.Gui.Configuration;

/// <summary>
///     <see cref="StatusBar"/> configuration settings that can be loaded from Configuration-Manager's and thus be shared between
///     applications.
/// </summary>
[ConfigurationProperty (Scope = typeof (SettingsScope))]
[JsonConverter (typeof (ConfigurationPropertyJsonConverter<StatusBarSettings>))]
public sealed record StatusBarSettings
{
    /// <summary>
    ///     The default <see cref="LineStyle"/> used when a <see cref="StatusBar.LineStyle"/> is not specified.
    /// </summary>
    public LineStyle DefaultSeparatorLineStyle { get; init; } = LineStyle.Single;

    /// <summary>
    ///     Gets the default <see cref="StatusBarSettings"/> implementation.
    /// </summary>
    public static StatusBarSettings Default { get; } = new ();

    /// <summary>
    ///     Gets or sets the current settings of the <see cref="StatusBar"/> class.
    /// </summary>
    public static StatusBarSettings Current
    {
        // Volatile access gives acquire and release ordering on the shared reference, but it does
        // not combine a read and a later write into one atomic step.
        get => Volatile.Read (ref _current);
        set => Volatile.Write (ref _current, value);
    }

    private static StatusBarSettings _current = Default;
}
