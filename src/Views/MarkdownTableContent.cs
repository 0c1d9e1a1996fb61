/*
 * A table's data with each cell parsed, the grid of which cell covers each position, and the
 * column width bounds that the layout engine allocates from.
 */
namespace Terminal.Gui.Views;

/// <summary>
///     The parsed content of a Markdown table, as the layout engine and the serializer read it.
/// </summary>
internal sealed class MarkdownTableContent
{
    /// <summary>
    ///     Parses the cells of <paramref name="data"/> and measures its columns.
    /// </summary>
    public MarkdownTableContent (TableData data)
    {
        Data = data;
        Occupancy = new MarkdownTableCellContent? [data.TableRows.Count, data.ColumnCount];
        var cells = new List<MarkdownTableCellContent> ();

        for (var row = 0; row < data.TableRows.Count; row++)
        {
            foreach (TableCellData definition in data.TableRows [row].Cells)
            {
                var cell = new MarkdownTableCellContent (row, definition);
                cells.Add (cell);

                for (var covered = row; covered < row + definition.RowSpan; covered++)
                {
                    for (var column = definition.ColumnIndex; column < definition.ColumnIndex + definition.ColumnSpan; column++)
                    {
                        Occupancy [covered, column] = cell;
                    }
                }
            }
        }

        Cells = cells;
        (HardMinimumWidths, MinimumWidths, MaximumWidths) = MarkdownTableLayoutEngine.MeasureBounds (this);
    }

    /// <summary>Gets the table's data.</summary>
    public TableData Data { get; }

    /// <summary>Gets the table's rows.</summary>
    public IReadOnlyList<TableRowData> TableRows => Data.TableRows;

    /// <summary>Gets the table's columns.</summary>
    public IReadOnlyList<TableColumnData> Columns => Data.Columns;

    /// <summary>Gets the parsed cells, by row.</summary>
    public IReadOnlyList<MarkdownTableCellContent> Cells { get; }

    /// <summary>Gets the cell that covers each row and column over its spans, or <see langword="null"/> where none does.</summary>
    public MarkdownTableCellContent? [,] Occupancy { get; }

    /// <summary>Gets each column's least content width: its widest grapheme.</summary>
    public int [] HardMinimumWidths { get; }

    /// <summary>Gets each column's content width with no word broken.</summary>
    public int [] MinimumWidths { get; }

    /// <summary>Gets each column's content width with no line wrapped.</summary>
    public int [] MaximumWidths { get; }
}
