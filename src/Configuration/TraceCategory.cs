/*
 * The categories of trace output that can be enabled, as flags.
 */
namespace Terminal.Gui.Configuration;

/// <summary>
///     Categories of trace output.
/// </summary>
[Flags]
public enum TraceCategory
{
    /// <summary>No tracing.</summary>
    None = 0
}
