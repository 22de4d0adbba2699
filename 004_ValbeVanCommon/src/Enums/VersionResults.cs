/*
 * Comparison result Lower 0, Uptodate 1, Higher 2; Ok, Invalidate and Outdated alias them in that
 * order.
 */
namespace ValbeVan.Common.Enums
{
    public enum VersionResults
    {
        Lower,
        Uptodate,
        Higher,
        Ok = Lower,
        Invalidate = Uptodate,
        Outdated = Higher
    }
}
