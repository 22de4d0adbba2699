/*
 * Depreciation methods; Linear, value 0, is the only member.
 */
namespace ValbeVan.Common
{
    public enum DepreciationType
    {
        Linear = 0
    }
}
