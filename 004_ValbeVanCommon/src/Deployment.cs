/*
 * Deployment targets, with NotSet at -1 so zero means Local.
 */
namespace ValbeVan.Common
{
    public enum Deployment
    {
        NotSet = -1,
        Local = 0,
        Cloud = 1
    }
}
