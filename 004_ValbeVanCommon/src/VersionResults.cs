/*
 * Enum of three version results, Lower, Uptodate and Higher, numbered 0 to 2.
 */
namespace ValbeVan.Common
{
    public enum VersionResults
    {
        Lower,
        Uptodate,
        Higher
    }
}
