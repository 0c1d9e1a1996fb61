/*
 * Reads and writes a settings type as a JSON object of its public instance properties. Property
 * names match case-insensitively, enums are written and read by name, and a property that the
 * JSON leaves out keeps the value that a new instance starts with.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Terminal.Gui.Configuration;

/// <summary>
///     The JSON converter through which settings types are loaded from and saved to a settings file.
/// </summary>
/// <typeparam name="T">The settings type.</typeparam>
public sealed class ConfigurationPropertyJsonConverter<T> : JsonConverter<T> where T : new ()
{
    private static readonly PropertyInfo [] _properties = typeof (T).GetProperties (BindingFlags.Public | BindingFlags.Instance);

    private static readonly JsonSerializerOptions _valueOptions = new () { Converters = { new JsonStringEnumConverter () } };

    /// <inheritdoc/>
    public override T Read (ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException ($"{typeof (T).Name} must be a JSON object.");
        }

        T result = new ();

        while (reader.Read () && reader.TokenType != JsonTokenType.EndObject)
        {
            string name = reader.GetString ()!;

            PropertyInfo property = _properties.FirstOrDefault (p => p.CanWrite && string.Equals (p.Name, name, StringComparison.OrdinalIgnoreCase))
                                    ?? throw new JsonException ($"{typeof (T).Name} has no property '{name}'.");
            reader.Read ();

            try
            {
                property.SetValue (result, JsonSerializer.Deserialize (ref reader, property.PropertyType, _valueOptions));
            }
            catch (JsonException e)
            {
                throw new JsonException ($"The value of {typeof (T).Name}.{property.Name} is not a valid {property.PropertyType.Name}.", e);
            }
        }

        return result;
    }

    /// <inheritdoc/>
    public override void Write (Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        writer.WriteStartObject ();

        foreach (PropertyInfo property in _properties)
        {
            writer.WritePropertyName (property.Name);
            JsonSerializer.Serialize (writer, property.GetValue (value), property.PropertyType, _valueOptions);
        }

        writer.WriteEndObject ();
    }
}
