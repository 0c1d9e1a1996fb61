/*
 * A key, with the Shift modifier, as it is named in settings.
 */
using System.Text.Json.Serialization;

namespace Terminal.Gui.Input;

/// <summary>
///     A key and whether Shift is held with it. Keys with the same name and modifier are equal.
/// </summary>
/// <param name="Name">The name of the key, such as "F10".</param>
/// <param name="Shift">Whether Shift is held.</param>
public sealed record Key (string Name, bool Shift = false)
{
    /// <summary>Gets the F10 key.</summary>
    public static Key F10 { get; } = new ("F10");

    /// <summary>Gets this key with Shift held.</summary>
    [JsonIgnore]
    public Key WithShift => this with { Shift = true };

    /// <summary>Returns the key's name, with "Shift+" before it when Shift is held, such as "Shift+F10".</summary>
    public override string ToString () => Shift ? $"Shift+{Name}" : Name;
}
