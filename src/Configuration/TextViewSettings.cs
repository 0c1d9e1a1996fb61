/*
 * Gives text views their default cursor style, a blinking bar, kept apart from the text field
 * setting so each can be set on its own. The record is immutable and is replaced through Current.
 */
using System.Text.Json.Serialization;
using System.Threading;
using Terminal.Gui.Drivers;

namespace Terminal.Gui.Configuration;

/// <summary>
///     <see cref="TextView"/> configuration settings that can be loaded from Configuration-Manager's and thus be shared between
///     applications.
/// </summary>
[ConfigurationProperty (Scope = typeof (SettingsScope))]
[JsonConverter (typeof (ConfigurationPropertyJsonConverter<TextViewSettings>))]
public sealed record TextViewSettings
{
    /// <summary>
    ///     Default TextView cursor style.
    /// </summary>
    public CursorStyle DefaultCursorStyle { get; init; } = CursorStyle.BlinkingBar;

    /// <summary>
    ///     Gets the default <see cref="TextViewSettings"/> implementation.
    /// </summary>
    public static TextViewSettings Default { get; } = new ();

    /// <summary>
    ///     Gets or sets the current settings of the <see cref="TextView"/> class.
    /// </summary>
    public static TextViewSettings Current
    {
        // Volatile keeps a read from moving before earlier reads and a write from moving after
        // earlier writes, so a published record's properties become visible together with its
        // reference.
        get => Volatile.Read (ref _current);
        set => Volatile.Write (ref _current, value);
    }

    private static TextViewSettings _current = Default;
}
