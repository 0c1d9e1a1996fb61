/*
 * Tables read from a Markdown document: a pipe table inside a block quote, with a bracket that starts
 * no link and a row with a cell too many, and a grid table with spanned cells, built into TableData
 * and serialized back to their source.
 */
using Markdig;
using Markdig.Extensions.Tables;
using Markdig.Syntax;
using Terminal.Gui.ViewBase;
using Terminal.Gui.Views;

namespace Core.Tests;

public class MarkdownDocumentTests
{
    /// <summary>
    /// The last row has one cell more than the header. "[log][1]" and "[WIP" start no link, and
    /// "\\|" is an escaped pipe that stays inside its cell.
    /// </summary>
    private const string Pipe = "| Name | Value |\n|:--:|------:|\n| a \\| b | `x` |\n| see [log][1] | [WIP |\n| 1 | 2 | 3 |";

    /// <summary>
    /// The right column's second body cell crosses the "+-------+ rows  +" line and so spans two
    /// rows. The last row's single cell spans both columns.
    /// </summary>
    private const string Grid = """
                                +-------+-------+
                                | Head  | Er    |
                                +=======+=======+
                                | - one | plain |
                                | - two |       |
                                +-------+ rows  +
                                | last  | span  |
                                +-------+-------+
                                | both columns  |
                                +-------+-------+
                                """;

    [Fact]
    public void FromMarkdown_BuildsPipeAndGridTables_ThatSerializeToTheirSource ()
    {
        // The pipe table sits in a block quote, so each of its document lines starts with "> ".
        // The equality with Pipe below shows OriginalSource is read back without those marks.
        var document = "Intro\n\n> " + Pipe.Replace ("\n", "\n> ") + "\n\n" + Grid + "\n";
        // InferColumnWidthsFromSeparator makes the pipe table's separator line supply the column
        // percentages checked below.
        MarkdownPipeline pipeline = new MarkdownPipelineBuilder ().UsePipeTables (new () { InferColumnWidthsFromSeparator = true }).UseGridTables ().Build ();

        TableData [] tables = Markdown.Parse (document, pipeline).Descendants<Table> ().Select (table => TableData.FromMarkdown (table, document)).ToArray ();

        Assert.Equal (2, tables.Length);
        TableData pipe = tables [0];
        Assert.Equal (Pipe, pipe.OriginalSource);
        Assert.False (pipe.HasRowSeparators);
        // ":--:" gives Center and "------:" gives End. Rounding the percentages leaves only their
        // whole values to compare.
        Assert.Equal ([(Alignment.Center, 25.0), (Alignment.End, 75.0)], pipe.Columns.Select (column => (column.Alignment, Math.Round (column.PreferredWidthPercentage!.Value))));
        Assert.Equal (["Name", "Value"], pipe.Headers);
        // The escaped pipe and the brackets that start no link stay as written, and the third cell
        // of the last row is dropped.
        Assert.Equal ([["a \\| b", "`x`"], ["see [log][1]", "[WIP"], ["1", "2"]], pipe.Rows);
        Assert.Equal ([true, false, false, false], pipe.TableRows.Select (row => row.IsHeader));
        // Serializing writes the pipe rows back without the quote marks and without the dropped "
        // 3 |" cell.
        Assert.Equal (Pipe.Replace (" 3 |", string.Empty), MarkdownTableSerializer.Serialize (new (pipe)));

        TableData grid = tables [1];
        Assert.Equal (Grid, grid.OriginalSource);
        Assert.True (grid.HasRowSeparators);
        Assert.Equal (
                      [
                          [(0, "Head", 1, 1), (1, "Er", 1, 1)], [(0, "- one\n- two", 1, 1), (1, "plain\n\nrows\nspan", 1, 2)], [(0, "last", 1, 1)],
                          [(0, "both columns", 2, 1)]
                      ],
                      grid.TableRows.Select (row => row.Cells.Select (cell => (cell.ColumnIndex, cell.Markdown, cell.ColumnSpan, cell.RowSpan))));
        // Built in code, a grid table serializes as tab-separated rows. This grid, read from a
        // document, serializes back to exactly its source.
        Assert.Equal (Grid, MarkdownTableSerializer.Serialize (new (grid)));
    }
}
