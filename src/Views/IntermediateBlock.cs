/*
 * One block of a parsed Markdown table cell: a paragraph, or one line of a code block.
 */
namespace Terminal.Gui.Views;

/// <summary>
///     A block of a parsed Markdown table cell.
/// </summary>
/// <param name="Prefix">Drawn before the block's first line, such as a list marker.</param>
/// <param name="ContinuationPrefix">Drawn before the block's wrapped lines.</param>
/// <param name="IsCodeBlock">Whether the block is a line of code, wrapped between graphemes rather than words.</param>
/// <param name="Runs">The block's inline runs.</param>
internal sealed record IntermediateBlock (string Prefix, string ContinuationPrefix, bool IsCodeBlock, IReadOnlyList<IntermediateRun> Runs);
