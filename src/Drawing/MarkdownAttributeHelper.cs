/*
 * Checks the destinations of Markdown links before they are offered to the user.
 */
namespace Terminal.Gui.Drawing;

/// <summary>
///     Helpers for the attributes of rendered Markdown.
/// </summary>
public static class MarkdownAttributeHelper
{
    /// <summary>
    ///     Creates a <see cref="Uri"/> from <paramref name="url"/> when it is an absolute http or https URL.
    /// </summary>
    /// <param name="url">The link destination.</param>
    /// <param name="uri">The URI, or <see langword="null"/> when the destination is not safe.</param>
    /// <returns><see langword="true"/> for an absolute http or https URL; otherwise, <see langword="false"/>.</returns>
    public static bool TryCreateSafeAbsoluteUri (string url, out Uri? uri)
    {
        if (Uri.TryCreate (url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
        {
            return true;
        }

        uri = null;

        return false;
    }
}
