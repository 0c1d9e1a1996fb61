/*
 * The example host: loads the settings and themes of a settings file, switches through the themes,
 * lays out and serializes each table of a Markdown document at a width, and wraps the document's
 * other lines as inline output at that width.
 *
 *     dotnet run --project example -- settings.json document.md 40
 */
using System.Text.Json;
using Markdig;
using Markdig.Extensions.Tables;
using Markdig.Syntax;
using Microsoft.Extensions.Configuration;
using Terminal.Gui.App;
using Terminal.Gui.Configuration;
using Terminal.Gui.Drivers;
using Terminal.Gui.ViewBase;
using Terminal.Gui.Views;

// Exactly three arguments are needed: the settings file, the Markdown document and the width. Exit
// code 2 marks a usage error and 1 marks every other failure.
if (args.Length != 3)
{
    Console.Error.WriteLine ("usage: Example settings.json document.md width");

    return 2;
}

// Only the first two arguments are paths. The loop returns at the first missing file, so a second
// missing file is not reported.
foreach (var path in args [..2].Where (path => !File.Exists (path)))
{
    Console.Error.WriteLine ($"No such file: {path}");

    return 1;
}

// Zero, negative and non-numeric widths stop the program here, before any layout runs.
if (!int.TryParse (args [2], out var width) || width <= 0)
{
    Console.Error.WriteLine ($"The width must be a positive whole number, not '{args [2]}'.");

    return 1;
}

// The order matters because ShowSettings sets ThemeManager.Configuration, which ShowThemes reads
// for its theme names. Only the three listed exception types become one-line messages; any other
// exception escapes.
try
{
    ShowSettings (args [0]);
    ShowThemes ();
    ShowDocument (File.ReadAllText (args [1]), width);
}
catch (Exception e) when (e is JsonException or ArgumentException or InvalidDataException)
{
    Console.Error.WriteLine (e.Message);

    return 1;
}

return 0;

// Reads each settings type that the file names at its top level, then prints every one.
static void ShowSettings (string path)
{
    // The full path makes the configuration read the same file that JsonDocument parses below,
    // whatever base path the builder would otherwise use.
    ThemeManager.Configuration = new ConfigurationBuilder ().AddJsonFile (Path.GetFullPath (path)).Build ();

    (string Name, Action<JsonElement> Load, Func<string> Show) [] settings =
    [
        (nameof (MessageBoxSettings), e => MessageBoxSettings.Current = e.Deserialize<MessageBoxSettings> ()!, () => JsonSerializer.Serialize (MessageBoxSettings.Current)),
        (nameof (NerdFontsSettings), e => NerdFontsSettings.Current = e.Deserialize<NerdFontsSettings> ()!, () => JsonSerializer.Serialize (NerdFontsSettings.Current)),
        (nameof (PopoverMenuSettings), e => PopoverMenuSettings.Current = e.Deserialize<PopoverMenuSettings> ()!, () => JsonSerializer.Serialize (PopoverMenuSettings.Current)),
        (nameof (SelectorBaseSettings), e => SelectorBaseSettings.Current = e.Deserialize<SelectorBaseSettings> ()!, () => JsonSerializer.Serialize (SelectorBaseSettings.Current)),
        (nameof (StatusBarSettings), e => StatusBarSettings.Current = e.Deserialize<StatusBarSettings> ()!, () => JsonSerializer.Serialize (StatusBarSettings.Current)),
        (nameof (TextFieldSettings), e => TextFieldSettings.Current = e.Deserialize<TextFieldSettings> ()!, () => JsonSerializer.Serialize (TextFieldSettings.Current)),
        (nameof (TextViewSettings), e => TextViewSettings.Current = e.Deserialize<TextViewSettings> ()!, () => JsonSerializer.Serialize (TextViewSettings.Current)),
        (nameof (ThemeSettings), e => ThemeSettings.Defaults = e.Deserialize<ThemeSettings> ()!, () => JsonSerializer.Serialize (ThemeSettings.Defaults)),
        (nameof (TraceSettings), e => TraceSettings.Defaults = e.Deserialize<TraceSettings> ()!, () => JsonSerializer.Serialize (TraceSettings.Defaults))
    ];

    using JsonDocument file = JsonDocument.Parse (File.ReadAllText (path));

    // A type that the file does not name keeps its current value but is still printed, so all nine
    // types appear in the output.
    foreach ((string name, Action<JsonElement> load, Func<string> show) in settings)
    {
        // TryGetProperty matches the name case-sensitively, so a top-level key must be spelled
        // exactly like the type name.
        if (file.RootElement.TryGetProperty (name, out JsonElement element))
        {
            load (element);
        }

        Console.WriteLine ($"{name}: {show ()}");
    }
}

// Prints the theme names, then switches to each; every change prints the name it applied.
static void ShowThemes ()
{
    Console.WriteLine ($"Themes: {string.Join (", ", ThemeManager.GetThemeNames ())}");
    // The handler is attached before the loop so that each switch prints a line. Setting the theme
    // that is already selected raises no event, so that name prints nothing.
    ThemeChanges.ThemeChanged += (_, e) => Console.WriteLine ($"Theme changed to {e.Value}");

    foreach (var name in ThemeManager.GetThemeNames ())
    {
        ThemeManager.Theme = name;
    }
}

// Draws and serializes each table, then wraps the lines outside the tables.
static void ShowDocument (string text, int width)
{
    // The same pipeline parses every table, so each table's Line and Span index into the raw text.
    MarkdownPipeline pipeline = new MarkdownPipelineBuilder ().UsePipeTables (new () { InferColumnWidthsFromSeparator = true }).UseGridTables ().Build ();
    // Holds the zero-based indexes of lines that belong to a table, so the inline pass leaves
    // those lines out.
    var tableLines = new HashSet<int> ();

    foreach (Table table in Markdown.Parse (text, pipeline).Descendants<Table> ())
    {
        // The same content feeds both the layout and the serializer below.
        var content = new MarkdownTableContent (TableData.FromMarkdown (table, text));
        MarkdownTableLayout layout = MarkdownTableLayoutEngine.Build (content, width);
        Console.WriteLine ();

        foreach (var line in Draw (layout))
        {
            Console.WriteLine (line);
        }

        foreach (MarkdownTableLink link in layout.Links)
        {
            Console.WriteLine ($"Link {link.Url} in cell {link.CellIndex}, occurrence {link.Occurrence}, {(link.IsSafeAbsolute ? "safe" : "not safe")}");
        }

        Console.WriteLine (MarkdownTableSerializer.Serialize (content));
        tableLines.UnionWith (Enumerable.Range (table.Line, text [..table.Span.End].Count (c => c == '\n') - table.Line + 1));
    }

    // Splitting on '\n' and trimming '\r' copes with CRLF text. The filter sees indexes from the
    // split itself, so they match tableLines. Each line becomes one span with a null attribute,
    // which means the terminal's default style.
    InlineOutputLine [] lines = text.Split ('\n')
                                    .Select (line => line.TrimEnd ('\r'))
                                    .Where ((_, index) => !tableLines.Contains (index))
                                    .Select (line => new InlineOutputLine ([new (line, null)]))
                                    .ToArray ();
    var output = new InlineOutputLayout (lines);
    Console.WriteLine ();
    Console.WriteLine ($"{output.CountRows (width)} rows of inline output:");

    foreach (InlineOutputRow row in output.Rows (width))
    {
        Console.WriteLine (string.Concat (row.Spans.Select (span => span.Text)));
    }
}

// Draws the borders as box characters joined where they meet, then the glyphs at their positions.
static IEnumerable<string> Draw (MarkdownTableLayout layout)
{
    // Horizontal and vertical coverage are kept in separate grids, so a cell joins only to
    // neighbours covered by the same kind of line. A border must lie inside the layout, or the
    // indexing throws.
    var horizontal = new bool [layout.Height, layout.Width];
    var vertical = new bool [layout.Height, layout.Width];

    foreach (var (position, length, orientation) in layout.Borders)
    {
        for (var step = 0; step < length; step++)
        {
            if (orientation == Orientation.Horizontal)
            {
                horizontal [position.Y, position.X + step] = true;
            }
            else
            {
                vertical [position.Y + step, position.X] = true;
            }
        }
    }

    var cells = new string [layout.Height, layout.Width];

    for (var y = 0; y < layout.Height; y++)
    {
        for (var x = 0; x < layout.Width; x++)
        {
            // A line reaches out towards each neighbour that the same kind of line covers: 1 up, 2 down, 4 left, 8 right.
            var arms = (vertical [y, x] && y > 0 && vertical [y - 1, x] ? 1 : 0)
                       | (vertical [y, x] && y < layout.Height - 1 && vertical [y + 1, x] ? 2 : 0)
                       | (horizontal [y, x] && x > 0 && horizontal [y, x - 1] ? 4 : 0)
                       | (horizontal [y, x] && x < layout.Width - 1 && horizontal [y, x + 1] ? 8 : 0);
            // For example, a cell whose vertical line continues up and down and whose horizontal
            // line continues right gets 1|2|8 = 11, which selects '├'. A border cell with no
            // neighbour of its kind gets 0, a blank.
            cells [y, x] = " ╵╷│╴┘┐┤╶└┌├─┴┬┼" [arms].ToString ();
        }
    }

    // Glyphs are written after the borders, so they overwrite them. The extra columns of a wide
    // glyph become empty strings, so joining a row does not add width.
    foreach (MarkdownTableGlyph glyph in layout.Glyphs)
    {
        cells [glyph.Position.Y, glyph.Position.X] = glyph.Text;

        for (var covered = 1; covered < glyph.Columns; covered++)
        {
            cells [glyph.Position.Y, glyph.Position.X + covered] = string.Empty;
        }
    }

    for (var y = 0; y < layout.Height; y++)
    {
        // A row concatenates its cells, so it spans layout.Width terminal columns.
        yield return string.Concat (Enumerable.Range (0, layout.Width).Select (x => cells [y, x]));
    }
}
