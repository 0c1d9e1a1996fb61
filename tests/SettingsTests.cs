/*
 * The settings records' Default and Current, and settings read from and written to JSON through
 * their converter.
 */
using System.Text.Json;
using Terminal.Gui.Configuration;
using Terminal.Gui.Drawing;
using Terminal.Gui.Input;
using Terminal.Gui.ViewBase;

// Theme and settings tests change process-wide state, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace Core.Tests;

public class SettingsTests
{
    [Fact]
    public void Current_StartsAsDefault_AndIsReplacedWhole ()
    {
        // Each changed value is a copy made with "with", so it is a new instance even where
        // nothing changes, as for TextField and TextView. That lets Assert.Same tell it from
        // Default.
        AssertReplacedWhole (MessageBoxSettings.Default, () => MessageBoxSettings.Current, v => MessageBoxSettings.Current = v,
                             MessageBoxSettings.Default with { DefaultBorderStyle = LineStyle.Single });
        AssertReplacedWhole (NerdFontsSettings.Default, () => NerdFontsSettings.Current, v => NerdFontsSettings.Current = v,
                             NerdFontsSettings.Default with { Enable = true });
        AssertReplacedWhole (PopoverMenuSettings.Default, () => PopoverMenuSettings.Current, v => PopoverMenuSettings.Current = v,
                             PopoverMenuSettings.Default with { DefaultKey = Key.F10 });
        AssertReplacedWhole (SelectorBaseSettings.Default, () => SelectorBaseSettings.Current, v => SelectorBaseSettings.Current = v,
                             SelectorBaseSettings.Default with { DefaultMouseHighlightStates = MouseState.None });
        AssertReplacedWhole (StatusBarSettings.Default, () => StatusBarSettings.Current, v => StatusBarSettings.Current = v,
                             StatusBarSettings.Default with { DefaultSeparatorLineStyle = LineStyle.Heavy });
        AssertReplacedWhole (TextFieldSettings.Default, () => TextFieldSettings.Current, v => TextFieldSettings.Current = v,
                             TextFieldSettings.Default with { });
        AssertReplacedWhole (TextViewSettings.Default, () => TextViewSettings.Current, v => TextViewSettings.Current = v,
                             TextViewSettings.Default with { });

        // These asserts pin Default's contents: MessageBox draws a heavy border and centres its
        // buttons.
        Assert.Equal (LineStyle.Heavy, MessageBoxSettings.Default.DefaultBorderStyle);
        Assert.Equal (Alignment.Center, MessageBoxSettings.Default.DefaultButtonAlignment);
        // The default key is F10 with Shift. The NotEqual shows that Shift takes part in key
        // equality, and WithShift prints as "Shift+F10".
        Assert.Equal (Key.F10 with { Shift = true }, PopoverMenuSettings.Default.DefaultKey);
        Assert.NotEqual (Key.F10, PopoverMenuSettings.Default.DefaultKey);
        Assert.Equal ("Shift+F10", Key.F10.WithShift.ToString ());
    }

    [Fact]
    public void Converter_ReadsGivenProperties_AndWritesWhatItReads ()
    {
        // The property name in camel case is still matched, and the property not given keeps
        // Default's value.
        var read = JsonSerializer.Deserialize<MessageBoxSettings> ("""{ "defaultBorderStyle": "Single" }""")!;

        Assert.Equal (MessageBoxSettings.Default with { DefaultBorderStyle = LineStyle.Single }, read);
        // Writing uses the property names as declared and enum values as names, and it writes each
        // property, even the one the input left out.
        Assert.Equal ("""{"DefaultBorderStyle":"Single","DefaultButtonAlignment":"Center"}""", JsonSerializer.Serialize (read));
        // Reading what was written gives back an equal record.
        Assert.Equal (read, JsonSerializer.Deserialize<MessageBoxSettings> (JsonSerializer.Serialize (read)));
        // An empty object gives a value equal to Default.
        Assert.Equal (NerdFontsSettings.Default, JsonSerializer.Deserialize<NerdFontsSettings> ("{}"));

        Assert.Equal (PopoverMenuSettings.Default, JsonSerializer.Deserialize<PopoverMenuSettings> (JsonSerializer.Serialize (PopoverMenuSettings.Default)));

        Assert.Equal ("Dark", JsonSerializer.Deserialize<ThemeSettings> ("""{ "Theme": "Dark" }""")!.Theme);
    }

    [Fact]
    public void Converter_RefusesUnknownPropertiesAndValuesOfTheWrongKind ()
    {
        // Each refusal names its property: an unknown one, a bool given a string, or an enum given
        // a name the converter rejects.
        Assert.Contains ("Colour", Assert.Throws<JsonException> (() => JsonSerializer.Deserialize<NerdFontsSettings> ("""{ "Colour": 1 }""")).Message);
        Assert.Contains ("Enable", Assert.Throws<JsonException> (() => JsonSerializer.Deserialize<NerdFontsSettings> ("""{ "Enable": "yes" }""")).Message);
        Assert.Contains ("DefaultBorderStyle", Assert.Throws<JsonException> (() => JsonSerializer.Deserialize<MessageBoxSettings> ("""{ "DefaultBorderStyle": "Dotted" }""")).Message);
        // A JSON array where an object belongs is refused.
        Assert.Throws<JsonException> (() => JsonSerializer.Deserialize<TraceSettings> ("[]"));
    }

    /// <summary>
    /// Checks that Current starts as the very Default instance, then swaps in the changed copy. It
    /// restores Default in finally, so a failed assert leaves no changed setting behind for later
    /// tests.
    /// </summary>
    private static void AssertReplacedWhole<T> (T defaultValue, Func<T> current, Action<T> setCurrent, T changed) where T : class
    {
        Assert.Same (defaultValue, current ());
        Assert.NotSame (defaultValue, changed);

        setCurrent (changed);

        try
        {
            Assert.Same (changed, current ());
        }
        finally
        {
            setCurrent (defaultValue);
        }
    }
}
