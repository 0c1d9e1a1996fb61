/*
 * Stores the mouse states under which option selector text is highlighted, defaulting to
 * MouseState.In. Current begins as the shared Default instance and is changed by assigning a new
 * record, since the property is init-only.
 */
using System.Text.Json.Serialization;
using System.Threading;
using Terminal.Gui.ViewBase;

namespace Terminal.Gui.Configuration;

/// <summary>
///     <see cref="SelectorBase"/> configuration settings that can be loaded from Configuration-Manager's and thus be shared between applications.
/// </summary>
[ConfigurationProperty (Scope = typeof (SettingsScope))]
[JsonConverter (typeof (ConfigurationPropertyJsonConverter<SelectorBaseSettings>))]
public sealed record SelectorBaseSettings
{
    /// <summary>
    ///     Gets the default <see cref="MouseState"/> flags under which the mouse should cause
    ///     <see cref="OptionSelector"/>'s text to be highlighted.
    /// </summary>
    public MouseState DefaultMouseHighlightStates { get; init; } = MouseState.In;

    /// <summary>
    ///     Gets the default <see cref="SelectorBaseSettings"/> implementation.
    /// </summary>
    public static SelectorBaseSettings Default { get; } = new ();

    /// <summary>
    ///     Gets or sets the current settings of the <see cref="SelectorBase"/> class.
    /// </summary>
    public static SelectorBaseSettings Current
    {
        get => Volatile.Read (ref _current);
        set => Volatile.Write (ref _current, value);
    }

    /// <summary>
    /// Initialized from Default, which is already assigned because static initializers run in
    /// declaration order and Default's property is declared above.
    /// </summary>
    private static SelectorBaseSettings _current = Default;
}
