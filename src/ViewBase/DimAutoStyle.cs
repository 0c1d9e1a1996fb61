/*
 * What an automatic dimension is measured from, as flags: the content, the text, or both.
 */
namespace Terminal.Gui.ViewBase;

/// <summary>
///     What an automatic dimension is measured from.
/// </summary>
[Flags]
public enum DimAutoStyle
{
    /// <summary>Measured from the view's content.</summary>
    Content = 1,

    /// <summary>Measured from the view's text.</summary>
    Text = 2,

    /// <summary>Measured from both the content and the text.</summary>
    Auto = Content | Text
}
