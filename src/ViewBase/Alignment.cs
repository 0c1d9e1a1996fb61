/*
 * Where content sits along a line: at its start, in its center or at its end.
 */
namespace Terminal.Gui.ViewBase;

/// <summary>
///     Horizontal placement of content within the space given to it.
/// </summary>
public enum Alignment
{
    /// <summary>Content starts at the leading edge.</summary>
    Start,

    /// <summary>Content is centered.</summary>
    Center,

    /// <summary>Content ends at the trailing edge.</summary>
    End
}
