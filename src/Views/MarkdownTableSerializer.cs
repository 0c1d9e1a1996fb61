/*
 * Converts a parsed Markdown table back into text. Tables with row separators return their kept
 * source, or else tab-separated rows. Other tables are rebuilt as a pipe table from headers,
 * column alignments and rows.
 */
namespace Terminal.Gui.Views;

internal static class MarkdownTableSerializer
{
    public static string Serialize (MarkdownTableContent content)
    {
        TableData data = content.Data;

        if (data.HasRowSeparators)
        {
            // The source text is returned unchanged whenever it was kept, so the fallback below
            // runs only when it is null or empty.
            if (!string.IsNullOrEmpty (data.OriginalSource))
            {
                return data.OriginalSource;
            }

            var rows = new List<string> ();

            for (var row = 0; row < data.TableRows.Count; row++)
            {
                var cells = new string [data.ColumnCount];

                for (var column = 0; column < cells.Length; column++)
                {
                    MarkdownTableCellContent? cell = content.Occupancy [row, column];
                    // Occupancy can hold the same cell in more than one slot, and only its own row
                    // and start column writes text, so the other slots become empty fields. A
                    // cell's text is each block's prefix plus its run texts, with newlines between
                    // blocks.
                    var markdown = cell is not null && cell.Row == row && cell.Definition.ColumnIndex == column
                                       ? string.Join ('\n', cell.Blocks.Select (block => block.Prefix + string.Concat (block.Runs.Select (run => run.Text))))
                                       : string.Empty;
                    // Fields holding a newline, tab or quote are quoted and inner quotes doubled,
                    // so a"b becomes "a""b".
                    cells [column] = markdown.Contains ('\n') || markdown.Contains ('\t') || markdown.Contains ('"')
                                         ? "\"" + markdown.Replace ("\"", "\"\"", StringComparison.Ordinal) + "\""
                                         : markdown;
                }

                rows.Add (string.Join ('\t', cells));
            }

            return string.Join ('\n', rows);
        }

        // With no columns there is no header, so nothing is produced.
        if (data.ColumnCount == 0)
        {
            return string.Empty;
        }

        var lines = new List<string> (2 + data.Rows.Count)
                    {
                        "| " + string.Join (" | ", data.Headers) + " |",
                        "| " + string.Join (" | ", data.Columns.Select (column => column.Alignment switch
                                                                                  {
                                                                                      Terminal.Gui.ViewBase.Alignment.End => "---:",
                                                                                      Terminal.Gui.ViewBase.Alignment.Center => ":---:",
                                                                                      _ => "---"
                                                                                  })) + " |"
                    };

        // The generated delimiter row encodes only alignment, so when any column has a width
        // percentage the source's second line is reused without its trailing carriage return.
        if (data.Columns.Any (column => column.PreferredWidthPercentage > 0))
        {
            string? original = data.OriginalSource;

            if (original is not null)
            {
                string[] originalLines = original.Split ('\n');

                if (originalLines.Length > 1)
                {
                    lines [1] = originalLines [1].TrimEnd ('\r');
                }
            }
        }

        lines.AddRange (data.Rows.Select (row => "| " + string.Join (" | ", row) + " |"));

        return string.Join ('\n', lines);
    }
}
