/*
 * Answers theme-name questions directly from an IConfiguration. It lists the children of the
 * Themes section, resolves a name case-insensitively to its configured spelling, and fetches that
 * theme's section. GetNames builds and caches the list, CanonicalName searches that list, and Find
 * uses the canonical name to reach the section. Because the list is cached per configuration
 * object, it reflects the Themes section as it stood on the first call for that object.
 */
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Configuration;
using Terminal.Gui.App;

namespace Terminal.Gui.Configuration;

/// <summary>
///     Shared helper for theme lookup logic. Used by <see cref="ThemeManager"/> and
///     potentially by external tools (e.g. editors) to read available themes from the
///     configuration without depending on Terminal.Gui runtime state.
/// </summary>
internal static class ThemeCatalog
{
    /// <summary>
    /// Weak keys let a configuration object and its cached list be collected together once nothing
    /// else references the configuration.
    /// </summary>
    private static readonly ConditionalWeakTable<IConfiguration, IReadOnlyList<string>> _nameCache = new ();

    /// <summary>
    ///     Returns all theme names (in configured order), with the hardcoded "Default" entry prepended at index 0,
    ///     matching the first element that <see cref="ThemeManager.GetThemeNames"/> returns at
    ///     runtime. Results are cached per <see cref="IConfiguration"/> instance to keep
    ///     tight-loop callers (e.g. cycle handlers) free of repeated allocations.
    /// </summary>
    public static IReadOnlyList<string> GetNames (IConfiguration config)
    {
        if (_nameCache.TryGetValue (config, out IReadOnlyList<string>? cached))
        {
            return cached;
        }

        List<string> names = [];

        foreach (IConfigurationSection themeSection in config.GetSection ("Themes").GetChildren ())
        {
            // Case-insensitive de-duplication keeps the first spelling seen. For children Dark,
            // DEFAULT and Light, the list becomes Dark, DEFAULT, Light, and the removal below then
            // yields Default, Dark, Light.
            if (!names.Contains (themeSection.Key, StringComparer.OrdinalIgnoreCase))
            {
                names.Add (themeSection.Key);
            }
        }

        // Remove any explicitly configured "Default"; the hardcoded entry takes the top slot
        names.RemoveAll (n => string.Equals (n, "Default", StringComparison.OrdinalIgnoreCase));
        names.Insert (0, "Default");

        IReadOnlyList<string> result = names.AsReadOnly ();
        _nameCache.TryAdd (config, result);

        return result;
    }

    /// <summary>
    ///     Resolves <paramref name="themeName"/> case-insensitively against the configured
    ///     theme names. Returns the canonical (configured-casing) name on match, or <see langword="null"/>
    ///     if no configured theme matches.
    /// </summary>
    public static string? CanonicalName (IConfiguration config, string themeName)
    {
        if (string.IsNullOrEmpty (themeName))
        {
            return null;
        }

        return GetNames (config).FirstOrDefault (n => string.Equals (n, themeName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    ///     Looks up the configuration section for <paramref name="themeName"/> case-insensitively.
    ///     Returns <see langword="null"/> if no theme with that name is configured.
    /// </summary>
    public static IConfigurationSection? Find (IConfiguration config, string themeName)
    {
        string? canonical = CanonicalName (config, themeName);

        if (canonical is null)
        {
            return null;
        }

        IConfigurationSection themeSection = config.GetSection ("Themes").GetSection (canonical);

        // CanonicalName always resolves "default" to "Default" because GetNames inserts that
        // entry. When no Default section is configured, Exists is false and Find returns null.
        return themeSection.Exists () ? themeSection : null;
    }
}
