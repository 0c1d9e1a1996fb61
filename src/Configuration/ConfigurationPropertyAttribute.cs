/*
 * Marks a class as a configuration property and names the scope its settings belong to.
 */
namespace Terminal.Gui.Configuration;

/// <summary>
///     Marks a class whose settings can be loaded from configuration.
/// </summary>
[AttributeUsage (AttributeTargets.Class)]
public sealed class ConfigurationPropertyAttribute : Attribute
{
    /// <summary>
    ///     Gets or sets the scope that the settings belong to.
    /// </summary>
    public Type? Scope { get; set; }
}
