namespace Terminal.Gui.Views;

/// <summary>
///     Represents GitHub-compatible display metadata for one Markdown table column.
/// </summary>
public sealed class TableColumnData
{
    /// <summary>
    ///     Creates GitHub-compatible display metadata for one Markdown table column.
    /// </summary>
    /// <param name="alignment">Horizontal alignment applied to the column's cells.</param>
    /// <param name="preferredWidthPercentage">
    ///     Preferred width as a percentage of the combined width of all columns that specify a
    ///     width.
    /// </param>
    public TableColumnData (Alignment alignment = Alignment.Start, double? preferredWidthPercentage = null)
    {
        // NaN, infinities and negative values are rejected, while zero is allowed. The serializer
        // only counts values above zero as a specified width.
        if (preferredWidthPercentage is { } width && (!double.IsFinite (width) || width < 0))
        {
            throw new ArgumentOutOfRangeException (nameof (preferredWidthPercentage));
        }

        Alignment = alignment;
        PreferredWidthPercentage = preferredWidthPercentage;
    }

    /// <summary>
    ///     Gets the column's horizontal alignment.
    /// </summary>
    public Alignment Alignment { get; }

    /// <summary>
    ///     Gets the column's preferred width as a percentage of the combined column width. Use <see langword="null"/> when not specified.
    /// </summary>
    public double? PreferredWidthPercentage { get; }
}
