/*
 * A single method, Linear, which is therefore also the zero default.
 */
namespace ValbeVan.Common.Enums
{
    public enum DepreciationType
    {
        Linear
    }
}
