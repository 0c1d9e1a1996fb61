/*
 * A Markdown table cell parsed with Markdig into blocks of inline runs: paragraphs, list items with
 * their markers, quotes, and code blocks one line to a block.
 */
using Markdig;
using Markdig.Syntax;
using Markdig.Syntax.Inlines;
using Terminal.Gui.Text;

namespace Terminal.Gui.Views;

/// <summary>
///     A cell of a Markdown table with its Markdown parsed into blocks.
/// </summary>
internal sealed class MarkdownTableCellContent
{
    /// <summary>
    ///     Parses the Markdown of <paramref name="definition"/>, a cell of the row at <paramref name="row"/>.
    /// </summary>
    public MarkdownTableCellContent (int row, TableCellData definition)
    {
        Row = row;
        Definition = definition;
        var blocks = new List<IntermediateBlock> ();
        AddBlocks (Markdown.Parse (definition.Markdown), string.Empty, string.Empty, blocks, new ());
        Blocks = blocks;
    }

    /// <summary>Gets the index of the cell's row in <see cref="TableData.TableRows"/>.</summary>
    public int Row { get; }

    /// <summary>Gets the cell as defined in its row.</summary>
    public TableCellData Definition { get; }

    /// <summary>Gets the cell's blocks, in order.</summary>
    public IReadOnlyList<IntermediateBlock> Blocks { get; }

    /// <summary>
    ///     Adds the blocks of <paramref name="container"/>. The first block added gets <paramref name="prefix"/>
    ///     before its first line; later blocks, and wrapped lines, get <paramref name="continuation"/>.
    /// </summary>
    private static void AddBlocks (
        ContainerBlock container,
        string prefix,
        string continuation,
        List<IntermediateBlock> blocks,
        Dictionary<string, int> linkCounts)
    {
        foreach (Block block in container)
        {
            var count = blocks.Count;

            switch (block)
            {
                case ListBlock list:
                    var number = int.TryParse (list.OrderedStart, out var start) ? start : 1;

                    foreach (ListItemBlock item in list)
                    {
                        var marker = list.IsOrdered ? $"{number++}{list.OrderedDelimiter} " : "• ";
                        var itemCount = blocks.Count;
                        AddBlocks (item, prefix + marker, continuation + new string (' ', marker.GetColumns ()), blocks, linkCounts);
                        prefix = blocks.Count > itemCount ? continuation : prefix;
                    }

                    break;

                case QuoteBlock quote:
                    AddBlocks (quote, prefix + "> ", continuation + "> ", blocks, linkCounts);

                    break;

                case CodeBlock code:
                    for (var line = 0; line < code.Lines.Count; line++)
                    {
                        blocks.Add (new (line == 0 ? prefix : continuation, continuation, true, [new (code.Lines.Lines [line].Slice.ToString ())]));
                    }

                    break;

                case LeafBlock { Inline: { } inline }:
                    var runs = new List<IntermediateRun> ();
                    AddRuns (inline, null, -1, runs, linkCounts);
                    blocks.Add (new (prefix, continuation, false, runs));

                    break;
            }

            prefix = blocks.Count > count ? continuation : prefix;
        }
    }

    /// <summary>
    ///     Adds the text of <paramref name="container"/>'s inlines as runs. A link's runs carry its destination
    ///     and the one-based count of links to that destination so far in the cell.
    /// </summary>
    private static void AddRuns (ContainerInline container, string? url, int identity, List<IntermediateRun> runs, Dictionary<string, int> linkCounts)
    {
        foreach (Inline inline in container)
        {
            switch (inline)
            {
                case LinkInline link:
                    AddRuns (link, link.Url, Count (link.Url ?? string.Empty, linkCounts), runs, linkCounts);

                    break;

                case DelimiterInline delimiter:
                    // A "[" that starts no link stays a delimiter that holds the text after it.
                    runs.Add (new (delimiter.ToLiteral (), url, identity));
                    AddRuns (delimiter, url, identity, runs, linkCounts);

                    break;

                case ContainerInline child:
                    AddRuns (child, url, identity, runs, linkCounts);

                    break;

                case AutolinkInline autolink:
                    var destination = autolink.IsEmail ? "mailto:" + autolink.Url : autolink.Url;
                    runs.Add (new (autolink.Url, destination, Count (destination, linkCounts)));

                    break;

                default:
                    string? text = inline switch
                                   {
                                       LiteralInline literal => literal.Content.ToString (),
                                       CodeInline code => code.Content,
                                       LineBreakInline => " ",
                                       HtmlEntityInline entity => entity.Transcoded.ToString (),
                                       HtmlInline html => html.Tag,
                                       _ => null
                                   };

                    if (text is not null)
                    {
                        runs.Add (new (text, url, identity));
                    }

                    break;
            }
        }
    }

    private static int Count (string url, Dictionary<string, int> linkCounts) => linkCounts [url] = linkCounts.GetValueOrDefault (url) + 1;
}
