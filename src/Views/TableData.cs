/*
 * A Markdown table's columns and rows, built in code or from a table that Markdig parsed out of a
 * document. For pipe tables, Headers and Rows hold each row's cell Markdown, one per column.
 */
using Markdig.Extensions.Tables;
using Markdig.Syntax;

namespace Terminal.Gui.Views;

/// <summary>
///     The columns and rows of a Markdown table.
/// </summary>
public sealed class TableData
{
    /// <summary>
    ///     Creates a table from its columns and rows.
    /// </summary>
    /// <param name="columns">The columns, in order.</param>
    /// <param name="rows">The rows, header rows included, in order.</param>
    /// <param name="hasRowSeparators"><see langword="true"/> when a rule is drawn between every two rows, as in a grid table.</param>
    public TableData (IEnumerable<TableColumnData> columns, IEnumerable<TableRowData> rows, bool hasRowSeparators = false)
    {
        Columns = Array.AsReadOnly (columns.ToArray ());
        TableRows = Array.AsReadOnly (rows.ToArray ());
        HasRowSeparators = hasRowSeparators;
        Headers = GetCellMarkdown (TableRows.FirstOrDefault (row => row.IsHeader));
        Rows = TableRows.Where (row => !row.IsHeader).Select (GetCellMarkdown).ToArray ();
    }

    /// <summary>Gets the columns.</summary>
    public IReadOnlyList<TableColumnData> Columns { get; }

    /// <summary>Gets the rows, header rows included.</summary>
    public IReadOnlyList<TableRowData> TableRows { get; }

    /// <summary>Gets the number of columns.</summary>
    public int ColumnCount => Columns.Count;

    /// <summary>Gets a value indicating whether a rule is drawn between every two rows.</summary>
    public bool HasRowSeparators { get; }

    /// <summary>Gets the table's text in the document it was read from, or <see langword="null"/> for a table built in code.</summary>
    public string? OriginalSource { get; private init; }

    /// <summary>Gets the Markdown of the first header row's cells, one per column.</summary>
    public IReadOnlyList<string> Headers { get; }

    /// <summary>Gets the Markdown of each body row's cells, one per column.</summary>
    public IReadOnlyList<IReadOnlyList<string>> Rows { get; }

    /// <summary>
    ///     Builds the table that Markdig parsed as <paramref name="table"/> out of <paramref name="source"/>, the
    ///     document's text. A pipe table's cells hold their Markdown as written; a grid table's cells hold the
    ///     text between their borders, with their spans.
    /// </summary>
    public static TableData FromMarkdown (Table table, string source)
    {
        var original = MarkdownTableSource.Extract (table, source);
        var isGrid = original.StartsWith ('+');
        string [] lines = original.Split ('\n');
        // A grid's column borders are the '+' of its top line, and its rows lie between the lines
        // that start with '+'; the last row may run to the end.
        var borders = Enumerable.Range (0, lines [0].Length).Where (index => lines [0] [index] == '+').ToArray ();
        var separators = Enumerable.Range (0, lines.Length).Where (index => lines [index].StartsWith ('+')).Append (lines.Length).ToArray ();

        IEnumerable<TableColumnData> columns = table.ColumnDefinitions.Select (column => new TableColumnData (
                                                                                   column.Alignment switch
                                                                                   {
                                                                                       TableColumnAlign.Center => Alignment.Center,
                                                                                       TableColumnAlign.Right => Alignment.End,
                                                                                       _ => Alignment.Start
                                                                                   },
                                                                                   column.Width > 0 ? column.Width : null));
        var rows = new List<TableRowData> ();

        foreach (TableRow row in table.OfType<TableRow> ())
        {
            var cells = new List<TableCellData> ();

            // Cells past the last column, as in a pipe row with more cells than the header, are ignored.
            foreach (TableCell cell in row.OfType<TableCell> ().Take (table.ColumnDefinitions.Count))
            {
                if (isGrid)
                {
                    string [] cellLines = lines [(separators [rows.Count] + 1)..separators [rows.Count + cell.RowSpan]];
                    var markdown = CutGridCell (cellLines, borders [cell.ColumnIndex], borders [cell.ColumnIndex + cell.ColumnSpan]);
                    cells.Add (new (cell.ColumnIndex, markdown, cell.ColumnSpan, cell.RowSpan));
                }
                else
                {
                    // A pipe cell lies on one line of the document; Markdig pads a short row with empty cells. Its
                    // span may end at a "[" that starts no link, so the cell runs to the furthest end of its inlines.
                    var end = cell.Descendants ().Append (cell).Max (node => node.Span.End);
                    cells.Add (new (cells.Count, cell.Span.Length > 0 ? source [cell.Span.Start..(end + 1)].Trim () : string.Empty));
                }
            }

            rows.Add (new (row.IsHeader, cells));
        }

        return new (columns, rows, isGrid) { OriginalSource = original };
    }

    /// <summary>
    ///     Cuts a grid cell's text out of its lines between the borders at <paramref name="left"/> and
    ///     <paramref name="right"/>, less the padding space after the left border and the blank lines around it.
    /// </summary>
    private static string CutGridCell (string [] lines, int left, int right)
    {
        IEnumerable<string> cut = lines.Select (line => line.Length > left + 1 ? line [(left + 1)..Math.Min (right, line.Length)] : string.Empty)
                                       .Select (line => (line.StartsWith (' ') ? line [1..] : line).TrimEnd ());

        return string.Join ('\n', cut).Trim ('\n');
    }

    private IReadOnlyList<string> GetCellMarkdown (TableRowData? row)
    {
        var cells = Enumerable.Repeat (string.Empty, ColumnCount).ToArray ();

        foreach (TableCellData cell in row?.Cells ?? [])
        {
            cells [cell.ColumnIndex] = cell.Markdown;
        }

        return cells;
    }
}
