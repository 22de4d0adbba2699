/*
 * Outcome of a version comparison: Lower 0, Uptodate 1, Higher 2.
 */
namespace ValbeVan.Objects
{
    public enum VersionResults
    {
        Lower = 0,
        Uptodate = 1,
        Higher = 2
    }
}
