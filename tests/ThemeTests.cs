/*
 * Theme names read from a configuration, and switching the theme through ThemeManager.
 */
using Microsoft.Extensions.Configuration;
using Terminal.Gui.App;
using Terminal.Gui.Configuration;

namespace Core.Tests;

public class ThemeTests
{
    private static IConfiguration Themes (params string [] names) =>
        new ConfigurationBuilder ().AddInMemoryCollection (names.Select (name => new KeyValuePair<string, string?> ($"Themes:{name}:Color", "x"))).Build ();

    [Fact]
    public void Catalog_ListsResolvesAndFindsThemesCaseInsensitively ()
    {
        IConfiguration config = Themes ("Dark", "DEFAULT", "Light");

        Assert.Equal (["Default", "Dark", "Light"], ThemeCatalog.GetNames (config));
        Assert.Equal ("Dark", ThemeCatalog.CanonicalName (config, "dARK"));
        Assert.Equal ("Default", ThemeCatalog.CanonicalName (config, "default"));
        Assert.Null (ThemeCatalog.CanonicalName (config, "Blue"));
        Assert.Null (ThemeCatalog.CanonicalName (config, ""));
        Assert.Equal ("Themes:Light", ThemeCatalog.Find (config, "LIGHT")?.Path);
        Assert.NotNull (ThemeCatalog.Find (config, "Default"));
        Assert.Null (ThemeCatalog.Find (Themes ("Dark"), "Default"));
        Assert.Null (ThemeCatalog.Find (config, "Blue"));
    }

    [Fact]
    public void Theme_SwitchesToAConfiguredThemeOnce_AndRefusesUnknownNames ()
    {
        ThemeManager.Configuration = Themes ("Dark", "Light");
        ThemeSettings.Defaults = new ();
        List<string?> applied = [];
        EventHandler<EventArgs<string?>> handler = (_, e) => applied.Add (e.Value);
        ThemeChanges.ThemeChanged += handler;

        try
        {
            Assert.Equal (["Default", "Dark", "Light"], ThemeManager.GetThemeNames ());

            ThemeManager.Theme = "light";
            ThemeManager.Theme = "LIGHT";
            Assert.Throws<ArgumentException> (() => ThemeManager.Theme = "Blue");

            Assert.Equal (["Light"], applied);
            Assert.Equal ("Light", ThemeManager.Theme);
            Assert.Equal ("Light", ThemeSettings.Defaults.Theme);
        }
        finally
        {
            ThemeChanges.ThemeChanged -= handler;
            ThemeSettings.Defaults = new ();
        }
    }
}
