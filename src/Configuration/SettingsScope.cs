/*
 * The scope of settings that are shared between applications.
 */
namespace Terminal.Gui.Configuration;

/// <summary>
///     The scope of application-independent settings, named by <see cref="ConfigurationPropertyAttribute.Scope"/>.
/// </summary>
public sealed class SettingsScope
{
}
