/*
 * Event data that carries a single value of any type.
 */
namespace Terminal.Gui.App;

/// <summary>
///     Event data carrying one value.
/// </summary>
/// <typeparam name="T">The type of the value.</typeparam>
public class EventArgs<T> : EventArgs
{
    /// <summary>
    ///     Creates event data carrying <paramref name="value"/>.
    /// </summary>
    /// <param name="value">The value the event reports.</param>
    public EventArgs (T value) { Value = value; }

    /// <summary>
    ///     Gets the value the event reports.
    /// </summary>
    public T Value { get; }
}
