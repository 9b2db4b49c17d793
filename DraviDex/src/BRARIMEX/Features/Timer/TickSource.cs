/*
 * Two tick origins, Internal or External, with Internal as the zero default.
 */
namespace BRARIMEX.Features.Timer
{
    public enum TickSource
    {
        Internal,
        External
    }
}
