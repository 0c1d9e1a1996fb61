/*
 * Recovers a table's Markdown from the whole document, removing the quote markers and list
 * indentation of enclosing containers from every line after the first. Extract slices the table's
 * span and measures how far past its containers the table starts on its first line.
 * GetContainerOffset then finds where the container prefix ends on each following line, and that
 * prefix plus the same extra indentation is stripped. Column counts expand tabs to the next
 * multiple of four.
 */
using Markdig.Syntax;

namespace Terminal.Gui.Views;

internal static class MarkdownTableSource
{
    public static string Extract (Markdig.Extensions.Tables.Table table, string source)
    {
        // A span outside the source yields an empty string instead of a slicing exception.
        if (table.Span.Start < 0 || table.Span.End < table.Span.Start || table.Span.End >= source.Length)
        {
            return string.Empty;
        }

        // The span end is inclusive, hence the added one.
        string text = source [table.Span.Start..(table.Span.End + 1)].TrimEnd ('\r', '\n');
        var ancestors = new List<Block> ();

        for (Block? block = table.Parent; block is not null; block = block.Parent)
        {
            if (block is QuoteBlock or ListItemBlock)
            {
                ancestors.Add (block);
            }
        }

        if (ancestors.Count == 0)
        {
            return text;
        }

        // Parents were collected innermost first, but prefixes must be matched outermost first.
        ancestors.Reverse ();
        int lineStart = source.LastIndexOf ('\n', table.Span.Start) + 1;
        // Before Span.Start the first line holds the container markers themselves, so first: true
        // lets list items consume any character there.
        int baseCharacter = GetContainerOffset (
                                                source [lineStart..table.Span.Start],
                                                first: true,
                                                ancestors).ContainerCharacters;
        // Indentation beyond the containers: a table at column 5 after a prefix 2 columns wide
        // gives 3, which is stripped again from each later line.
        int extraSpaces = Math.Max (0, table.Column - baseCharacter);
        string[] lines = text.Split ('\n');

        for (var line = 1; line < lines.Length; line++)
        {
            (int index, int character) = GetContainerOffset (lines [line], first: false, ancestors);
            int maximumCharacter = character + extraSpaces;

            // Only spaces and tabs are removed, so a less indented line keeps its text.
            while (index < lines [line].Length && character < maximumCharacter)
            {
                char value = lines [line] [index];

                if (value is not ('\t' or ' '))
                {
                    break;
                }

                // A tab jumps to the next stop of four, so from column 2 it advances to 4.
                character += lines [line] [index++] == '\t' ? 4 - (character % 4) : 1;
            }

            lines [line] = lines [line] [index..];
        }

        return string.Join ('\n', lines);
    }

    private static (int Index, int ContainerCharacters) GetContainerOffset (
        string line,
        bool first,
        List<Block> ancestors)
    {
        var index = 0;
        var character = 0;

        foreach (Block ancestor in ancestors)
        {
            if (ancestor is ListItemBlock item)
            {
                // A list item claims ColumnWidth columns. On later lines only whitespace counts,
                // so a shorter indent ends its prefix early.
                int required = character + item.ColumnWidth;

                while (index < line.Length && character < required)
                {
                    if (!first)
                    {
                        char value = line [index];

                        if (value is not ('\t' or ' '))
                        {
                            break;
                        }
                    }

                    character += line [index++] == '\t' ? 4 - (character % 4) : 1;
                }

                continue;
            }

            var leading = 0;

            // A quote marker may follow up to three spaces. Without a > nothing is consumed for
            // that quote.
            while (index + leading < line.Length && leading < 3 && line [index + leading] == ' ')
            {
                leading++;
            }

            if (index + leading < line.Length && line [index + leading] == '>')
            {
                character += leading + 1;
                index += leading + 1;

                // One space or tab right after > belongs to the marker.
                if (index < line.Length && line [index] is '\t' or ' ')
                {
                    character += line [index++] == '\t' ? 4 - (character % 4) : 1;
                }
            }
        }

        return (index, character);
    }
}
