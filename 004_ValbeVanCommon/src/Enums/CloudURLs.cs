/*
 * Five endpoint kinds numbered 0 to 4, with Connection first.
 */
namespace ValbeVan.Common.Enums
{
    public enum CloudURLs
    {
        Connection,
        GetQueries,
        PostQueries,
        DeleteQueries,
        GetOutlets
    }
}
