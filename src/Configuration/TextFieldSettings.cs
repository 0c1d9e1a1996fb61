/*
 * Gives text fields their default cursor style, a blinking bar, through an immutable record
 * exposed as Default and Current. Current starts as Default, and any change replaces the record as
 * a whole rather than editing it.
 */
using System.Text.Json.Serialization;
using System.Threading;
using Terminal.Gui.Drivers;

namespace Terminal.Gui.Configuration;

/// <summary>
///     <see cref="TextField"/> configuration settings that can be loaded from Configuration-Manager's and thus be shared between
///     applications.
/// </summary>
[ConfigurationProperty (Scope = typeof (SettingsScope))]
[JsonConverter (typeof (ConfigurationPropertyJsonConverter<TextFieldSettings>))]
public sealed record TextFieldSettings
{
    /// <summary>
    ///     Default TextField cursor style.
    /// </summary>
    public CursorStyle DefaultCursorStyle { get; init; } = CursorStyle.BlinkingBar;

    /// <summary>
    ///     Gets the default <see cref="TextFieldSettings"/> implementation.
    /// </summary>
    public static TextFieldSettings Default { get; } = new ();

    /// <summary>
    ///     Gets or sets the current settings of the <see cref="TextField"/> class.
    /// </summary>
    public static TextFieldSettings Current
    {
        get => Volatile.Read (ref _current);
        set => Volatile.Write (ref _current, value);
    }

    /// <summary>
    /// Relies on Default being initialized first: static initializers run in declaration order, and
    /// Default's backing field is declared above this one.
    /// </summary>
    private static TextFieldSettings _current = Default;
}
