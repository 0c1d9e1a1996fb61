namespace Terminal.Gui.Views;

/// <summary>
///     Identifies a link within a rendered Markdown table by destination and cell-relative occurrence.
/// </summary>
/// <param name="Url">The Markdown link destination.</param>
/// <param name="CellIndex">Zero-based index of the cell containing the link.</param>
/// <param name="Occurrence">One-based index of this destination within the same cell.</param>
internal sealed record MarkdownTableLink(string Url, int CellIndex, int Occurrence)
{
    /// <summary>
    ///     Gets a value indicating whether <see cref="Url"/> is a safe absolute HTTP or HTTPS URL.
    /// </summary>
    public bool IsSafeAbsolute { get; } =
        Drawing.MarkdownAttributeHelper.TryCreateSafeAbsoluteUri (Url, out _);
}
