namespace Terminal.Gui.Views;

/// <summary>
///     Represents Markdown content for one row in a multi-line table.
/// </summary>
public sealed class TableRowData
{
    /// <summary>
    ///     Creates Markdown content for one row in a multi-line table.
    /// </summary>
    /// <param name="isHeader">
    ///     <see langword="true"/> when <paramref name="cells"/> contains header cells; otherwise,
    ///     <see langword="false"/>.
    /// </param>
    /// <param name="cells">
    ///     Cells to render in column order. Omit leading and trailing empty columns required by the table
    ///     structure. <see cref="TableCellData.ColumnIndex" /> may repeat when the row contains a
    ///     column-spanned cell.
    /// </param>
    public TableRowData (bool isHeader, IEnumerable<TableCellData> cells)
    {
        // The cells are copied into an array, so later changes to the caller's sequence do not
        // affect Cells, and null entries are rejected up front.
        ArgumentNullException.ThrowIfNull (cells);

        TableCellData [] cellArray = cells.ToArray ();

        if (cellArray.Any (cell => cell is null))
        {
            throw new ArgumentException ("Cells cannot contain null entries.", nameof (cells));
        }

        IsHeader = isHeader;
        Cells = Array.AsReadOnly (cellArray);
    }

    /// <summary>
    ///     Gets a value indicating whether this row is a header row.
    /// </summary>
    public bool IsHeader { get; }

    /// <summary>
    ///     Gets the cells in this row.
    /// </summary>
    public IReadOnlyList<TableCellData> Cells { get; }
}
