/*
 * Holds the process-wide defaults for message box borders and button alignment as an immutable
 * record that can be loaded from configuration. Callers read Current. To change a value, they
 * build a new record, for example with a with-expression, and assign it, because init-only
 * properties cannot be altered in place.
 */
using System.Text.Json.Serialization;
using System.Threading;
using Terminal.Gui.Drawing;
using Terminal.Gui.ViewBase;

namespace Terminal.Gui.Configuration;

/// <summary>
///     <see cref="MessageBox"/> configuration settings that can be loaded from Configuration-Manager's and thus
///     be shared between applications.
/// </summary>
[ConfigurationProperty (Scope = typeof (SettingsScope))]
[JsonConverter (typeof (ConfigurationPropertyJsonConverter<MessageBoxSettings>))]
public sealed record MessageBoxSettings
{
    /// <summary>
    ///     The default <see cref="Terminal.Gui.Drawing.LineStyle"/> for <see cref="MessageBox"/> borders.
    /// </summary>
    public LineStyle DefaultBorderStyle { get; init; } = LineStyle.Heavy;

    /// <summary>
    ///     The default <see cref="Terminal.Gui.ViewBase.Alignment"/> for <see cref="MessageBox"/> buttons.
    /// </summary>
    public Alignment DefaultButtonAlignment { get; init; } = Alignment.Center;

    /// <summary>
    ///     Gets the default <see cref="MessageBoxSettings"/> implementation.
    /// </summary>
    public static MessageBoxSettings Default { get; } = new ();

    /// <summary>
    ///     Gets or sets the current settings of the <see cref="MessageBox"/> class.
    /// </summary>
    public static MessageBoxSettings Current
    {
        get => Volatile.Read (ref _current);
        set => Volatile.Write (ref _current, value);
    }

    /// <summary>
    /// Static initializers run in textual order, so Default is already built here. Current and
    /// Default stay the same instance until Current is assigned.
    /// </summary>
    private static MessageBoxSettings _current = Default;
}
