namespace Terminal.Gui.Views;

/// <summary>
///     Represents source-backed Markdown content for one cell in a multi-line table row.
/// </summary>
public sealed class TableCellData
{
    /// <summary>
    ///     Creates source-backed Markdown content for one cell in a multi-line table row.
    /// </summary>
    /// <param name="columnIndex">Zero-based column in which the cell starts.</param>
    /// <param name="markdown">Inline or block Markdown for the cell content.</param>
    /// <param name="columnSpan">Number of columns covered by the cell. A value of one uses only <paramref name="columnIndex"/>.</param>
    /// <param name="rowSpan">Number of rows covered by the cell. A value of one uses only the row containing the cell.</param>
    public TableCellData (int columnIndex, string markdown, int columnSpan = 1, int rowSpan = 1)
    {
        // Columns start at zero and spans cover at least one cell. Markdown may be empty but not
        // null.
        ArgumentOutOfRangeException.ThrowIfNegative (columnIndex);
        ArgumentOutOfRangeException.ThrowIfLessThan (columnSpan, 1);
        ArgumentOutOfRangeException.ThrowIfLessThan (rowSpan, 1);
        ArgumentNullException.ThrowIfNull (markdown);

        ColumnIndex = columnIndex;
        Markdown = markdown;
        ColumnSpan = columnSpan;
        RowSpan = rowSpan;
    }

    /// <summary>
    ///     Gets the zero-based column in which the cell starts.
    /// </summary>
    public int ColumnIndex { get; }

    /// <summary>
    ///     Gets the Markdown used to render the cell.
    /// </summary>
    public string Markdown { get; }

    /// <summary>
    ///     Gets the number of columns covered by the cell.
    /// </summary>
    public int ColumnSpan { get; }

    /// <summary>
    ///     Gets the number of rows covered by the cell.
    /// </summary>
    public int RowSpan { get; }
}
