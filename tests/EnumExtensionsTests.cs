/*
 * The generated enum helpers over the ViewBase enums.
 */
using Terminal.Gui.ViewBase;

namespace Core.Tests;

/// <summary>
/// Each assert pins a raw number of a ViewBase enum member, so renumbering a member of
/// DimAutoStyle, DimPercentMode, Dimension or Side breaks this test.
/// </summary>
public class EnumExtensionsTests
{
    [Fact]
    public void Helpers_ConvertCheckDefinitionAndTestFlags ()
    {
        // default (T) only picks the enum for FastIsDefined, which checks a raw number: 3 is a
        // DimAutoStyle member and 0 is not.
        Assert.True (default (DimAutoStyle).FastIsDefined (3));
        Assert.False (default (DimAutoStyle).FastIsDefined (0));
        Assert.True (DimAutoStyle.Auto.FastHasFlags (DimAutoStyle.Text));
        Assert.False (DimAutoStyle.Content.FastHasFlags (DimAutoStyle.Auto));
        // Auto's value is 3, so it holds both flag 1 and Text, while Content lacks some bit of
        // Auto.
        Assert.True (DimAutoStyle.Auto.FastHasFlags (1));
        Assert.Equal (3, DimAutoStyle.Auto.AsInt32 ());

        Assert.True (default (DimPercentMode).FastIsDefined (1));
        Assert.False (default (DimPercentMode).FastIsDefined (2));
        Assert.Equal (1u, DimPercentMode.Position.AsUInt32 ());

        Assert.True (default (Dimension).FastIsDefined (2));
        Assert.False (default (Dimension).FastIsDefined (-1));
        Assert.Equal (2, Dimension.Width.AsInt32 ());

        Assert.True (default (Side).FastIsDefined (3));
        Assert.False (default (Side).FastIsDefined (4));
        Assert.Equal (3, Side.Left.AsInt32 ());
    }
}
