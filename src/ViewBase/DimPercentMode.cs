/*
 * What a percentage dimension is taken of.
 */
namespace Terminal.Gui.ViewBase;

/// <summary>
///     What a percentage dimension is taken of.
/// </summary>
public enum DimPercentMode
{
    /// <summary>A percentage of the content size.</summary>
    ContentSize,

    /// <summary>A percentage of the size, less the position.</summary>
    Position
}
