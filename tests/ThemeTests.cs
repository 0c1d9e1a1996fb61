/*
 * Theme names read from a configuration, and switching the theme through ThemeManager.
 */
using Microsoft.Extensions.Configuration;
using Terminal.Gui.App;
using Terminal.Gui.Configuration;

namespace Core.Tests;

public class ThemeTests
{
    /// <summary>
    /// Gives each name one key under Themes:{name}:Color, so every name shows up as a child section
    /// of Themes.
    /// </summary>
    private static IConfiguration Themes (params string [] names) =>
        new ConfigurationBuilder ().AddInMemoryCollection (names.Select (name => new KeyValuePair<string, string?> ($"Themes:{name}:Color", "x"))).Build ();

    [Fact]
    public async Task Catalog_ListsResolvesAndFindsThemesCaseInsensitively ()
    {
        IConfiguration config = Themes ("Dark", "DEFAULT", "Light");

        // Default comes first and in that casing, although the configuration spells it DEFAULT and
        // sorts it second.
        Assert.Equal (["Default", "Dark", "Light"], ThemeCatalog.GetNames (config));
        Assert.Equal ("Dark", ThemeCatalog.CanonicalName (config, "dARK"));
        Assert.Equal ("Default", ThemeCatalog.CanonicalName (config, "default"));
        Assert.Null (ThemeCatalog.CanonicalName (config, "Blue"));
        Assert.Null (ThemeCatalog.CanonicalName (config, ""));
        Assert.Equal ("Themes:Light", ThemeCatalog.Find (config, "LIGHT")?.Path);
        Assert.NotNull (ThemeCatalog.Find (config, "Default"));
        // Default is listed even when unconfigured, but Find resolves only sections that are
        // actually present.
        Assert.Null (ThemeCatalog.Find (Themes ("Dark"), "Default"));
        Assert.Null (ThemeCatalog.Find (config, "Blue"));

        // Two threads that both miss the cache for one configuration get the same names.
        var gated = new ConfigurationBuilder ().Add (new GatedSource ()).Build ();
        // Neither call can pass the two-party barrier until the other also reaches GetChildKeys,
        // so the two cache misses are forced to overlap.
        var both = await Task.WhenAll (Task.Run (() => ThemeCatalog.GetNames (gated)), Task.Run (() => ThemeCatalog.GetNames (gated)));
        Assert.All (both, names => Assert.Equal (["Default", "Dark"], names));
    }

    [Fact]
    public void Theme_SwitchesToAConfiguredThemeOnce_AndRefusesUnknownNames ()
    {
        ThemeManager.Configuration = Themes ("Dark", "Light");
        // Static defaults are reset so the test starts without a persisted theme left by other
        // tests.
        ThemeSettings.Defaults = new ();
        List<string?> applied = [];
        EventHandler<EventArgs<string?>> handler = (_, e) => applied.Add (e.Value);
        ThemeChanges.ThemeChanged += handler;

        try
        {
            Assert.Equal (["Default", "Dark", "Light"], ThemeManager.GetThemeNames ());

            ThemeManager.Theme = "light";
            // This differs only in case from the current theme, so the single entry expected in
            // applied shows that it raises no second change.
            ThemeManager.Theme = "LIGHT";
            // The unknown name must leave the theme and the event record untouched.
            Assert.Throws<ArgumentException> (() => ThemeManager.Theme = "Blue");

            Assert.Equal (["Light"], applied);
            Assert.Equal ("Light", ThemeManager.Theme);
            Assert.Equal ("Light", ThemeSettings.Defaults.Theme);
        }
        finally
        {
            ThemeChanges.ThemeChanged -= handler;
            // Static state is restored so later tests see fresh defaults.
            ThemeSettings.Defaults = new ();
        }
    }

    /// <summary>Holds one theme, and lets its children be listed only once two callers are listing them.</summary>
    private sealed class GatedSource : ConfigurationProvider, IConfigurationSource
    {
        private readonly Barrier _gate = new (2);

        public GatedSource () => Data ["Themes:Dark:Color"] = "x";

        /// <summary>
        /// The source is its own provider, so both callers share one barrier.
        /// </summary>
        public IConfigurationProvider Build (IConfigurationBuilder builder) => this;

        public override IEnumerable<string> GetChildKeys (IEnumerable<string> earlierKeys, string? parentPath)
        {
            _gate.SignalAndWait ();

            return base.GetChildKeys (earlierKeys, parentPath);
        }
    }
}
